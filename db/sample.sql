-- A small dictionary and rule set: instruments in loops, a fluid lookup table, a status codelist
-- and a specification sheet held in a supporting table.

-- Base tables
drop table if exists instrument;
create table instrument (
  instrument_id int not null primary key,
  tag_name varchar(64) not null default '',
  loop_id int null,
  loop_tag varchar(64) null,
  service varchar(64) null,
  range_min decimal(12,3) null,
  range_max decimal(12,3) null,
  status int null,
  fluid_id int null
);

drop table if exists loops;
create table loops (
  loop_id int not null primary key,
  loop_name varchar(64) not null default '',
  loop_service varchar(64) null
);

drop table if exists fluid;
create table fluid (
  fluid_id int not null primary key,
  fluid_name varchar(64) not null default ''
);

drop table if exists instrument_spec;
create table instrument_spec (
  instrument_id int not null primary key,
  spec_sheet varchar(64) not null default ''
);

insert into fluid values (1, 'Water'), (2, 'Steam'), (3, 'Air');
insert into loops values (1, 'L-100', 'Flow'), (2, 'L-200', 'Level');
insert into instrument values
  (1, 'FT-100', 1, 'L-100', 'Flow', 0, 50, 1, 1),
  (2, 'LT-200', 2, 'L-200', 'Level', 0, 10, 1, 1);
insert into instrument_spec values (1, 'FT-100'), (2, 'LT-200');

-- Dictionary
insert into dd_entity values (1, 'instrument', 'tag_name'), (2, 'loops', 'loop_name'), (3, 'fluid', 'fluid_name'), (4, 'instrument_spec', '');
insert into dd_item values (1, 'instrument', 'Instrument', 'instrument'), (2, 'loop', 'Loop', 'loops');

insert into dd_attribute (attributeid, itemid, name, displayname, columnname, basetable, datatype, isdisplayed, isenum,
                          referencetoattr, referencetosql, referencedfromsql, isreferenceto, isreferencedfrom, path) values
  (101, 1, 'instrument_id', 'Instrument ID', 'instrument_id', 'instrument', 'long', 'N', 'N', '', '', '', 'N', 'N', ''),
  (102, 1, 'tag_name', 'Tag', 'tag_name', 'instrument', 'char', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (103, 1, 'loop_id', 'Loop', 'loop_id', 'instrument', 'long', 'Y', 'N', '', 'select loop_name from loops where loop_id = ?', '', 'Y', 'N', ''),
  (104, 1, 'loop_tag', 'Loop Tag', 'loop_tag', 'instrument', 'char', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (105, 1, 'service', 'Service', 'service', 'instrument', 'char', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (106, 1, 'range_min', 'Range Min', 'range_min', 'instrument', 'number', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (107, 1, 'range_max', 'Range Max', 'range_max', 'instrument', 'number', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (108, 1, 'status', 'Status', 'status', 'instrument', 'long', 'Y', 'Y', '', '', '', 'N', 'N', ''),
  (109, 1, 'fluid_id', 'Fluid', 'fluid_id', 'instrument', 'lookup', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (110, 1, 'spec_sheet', 'Spec Sheet', 'spec_sheet', 'instrument_spec', 'char', 'Y', 'N', 'instrument_spec.spec_sheet', '',
        'select spec_sheet from instrument_spec where instrument_id = ?', 'N', 'Y', '2'),
  (201, 2, 'loop_id', 'Loop ID', 'loop_id', 'loops', 'long', 'N', 'N', '', '', '', 'N', 'N', ''),
  (202, 2, 'loop_name', 'Loop Name', 'loop_name', 'loops', 'char', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (203, 2, 'loop_service', 'Service', 'loop_service', 'loops', 'char', 'Y', 'N', '', '', '', 'N', 'N', ''),
  (301, 0, 'fluid_id', 'Fluid ID', 'fluid_id', 'fluid', 'long', 'N', 'N', '', '', '', 'N', 'N', ''),
  (302, 0, 'instrument_id', 'Instrument ID', 'instrument_id', 'instrument_spec', 'long', 'N', 'N', '', '', '', 'N', 'N', '');

insert into dd_meta_attribute values ('status', 'C1'), ('fluid_id', 'L3');
insert into dd_relation values (1, 'Loop', 1, 2, '103', '201'), (2, 'Spec Sheet', 4, 1, '302', '101'), (3, 'Fluid', 1, 3, '109', '301');
insert into Codelists values (1, 1, 'Active'), (1, 2, 'Spare'), (1, 3, 'Removed');

-- Rules. System rules (rule_level 1) have ids 101-3999 and condition ids seq+1000 (filter) or
-- seq+2000 (consistency); user rules take their ids from id_counter.
-- compare_oper: 1 =, 4 >, 6 <>, 8 Not Empty, 13 Unique, 14 Existing List, 15 Custom Validation, 16 Custom Update
-- copy_oper: 5 Copy Item1 to Item2; rule_status: 1 Log, 2 Warning, 3 Error; rule_type: 0 consistency, 1 GUI
insert into rule_group (group_id, parent_id, group_name) values (1, 0, 'System rules'), (2, 1, 'Ranges'), (3, 0, 'User rules');

insert into rule_general (rule_id, rule_name, rule_desc, enable_flg, priority, group_id, standalone_flg,
                          item1_id, item2_id, rule_type, rule_level, relation_id) values
  (101, 'Range check', 'The range maximum is above the minimum', 'Y', 1, 2, 'Y', 1, 0, 0, 1, 0),
  (102, 'Removed instrument', 'A removed instrument is not edited', 'Y', 2, 1, 'Y', 1, 0, 0, 1, 0),
  (103, 'Steam range', 'The plug-in validates the range of a steam instrument', 'Y', 3, 2, 'Y', 1, 0, 0, 1, 0),
  (104, 'Water range', 'The plug-in sets the range of a water instrument', 'Y', 4, 2, 'Y', 1, 0, 0, 1, 0),
  (105, 'Air not a process fluid', 'No instrument measures air', 'Y', 5, 1, 'Y', 1, 0, 0, 1, 0),
  (106, 'Loop exists', 'The loop tag names an existing loop', 'Y', 6, 1, 'Y', 1, 0, 0, 1, 0),
  (107, 'Unique tag', 'A tag is unique in its loop', 'Y', 7, 1, 'Y', 1, 1, 0, 1, 0),
  (108, 'Service recorded', 'An instrument keeps its service', 'Y', 8, 1, 'Y', 1, 0, 0, 1, 0),
  (109, 'Spec sheet', 'The specification sheet is named after the tag', 'Y', 9, 1, 'Y', 1, 0, 0, 1, 0),
  (110, 'Spare instrument', 'The range of a spare instrument is not edited', 'Y', 10, 2, 'Y', 1, 0, 1, 1, 0),
  (4001, 'Loop service', 'An instrument has the service of its loop', 'Y', 1, 3, 'N', 1, 2, 0, 0, 1);

insert into rule_detail (rule_id, rule_detail_id, rule_seq, condition_type, item1_id, attribute1_id,
                         item2_id, attribute2_id, copy_oper, compare_oper, rule_status, property_value) values
  (101, 2001, 1, 'C', 1, 107, 1, 106, 0, 4, 3, ''),
  (102, 2001, 1, 'C', 1, 108, 0, 0, 0, 6, 3, '3'),
  (103, 1001, 1, 'F', 1, 109, 0, 0, 0, 1, 0, '2'),
  (103, 2002, 2, 'C', 1, 107, 0, 0, 0, 15, 3, 'RulePlugin.RangeService'),
  (104, 1001, 1, 'F', 1, 109, 0, 0, 0, 1, 0, '1'),
  (104, 2002, 2, 'C', 1, 107, 0, 0, 0, 16, 1, 'RulePlugin.RangeService'),
  (105, 2001, 1, 'C', 1, 109, 0, 0, 0, 6, 3, '3'),
  (106, 1001, 1, 'F', 1, 104, 0, 0, 0, 8, 0, ''),
  (106, 2002, 2, 'C', 1, 104, 1, 103, 0, 14, 3, ''),
  (107, 2001, 1, 'C', 1, 102, 1, 103, 0, 13, 3, ''),
  (108, 2001, 1, 'C', 1, 105, 0, 0, 0, 8, 1, ''),
  (109, 1001, 1, 'F', 1, 101, 0, 0, 0, 4, 0, '0'),
  (109, 2002, 2, 'C', 1, 102, 1, 110, 5, 1, 1, ''),
  (110, 1001, 1, 'F', 1, 108, 0, 0, 0, 1, 0, '2'),
  (110, 2002, 2, 'C', 1, 106, 0, 0, 0, 0, 0, ''),
  (110, 2003, 3, 'C', 1, 107, 0, 0, 0, 0, 0, ''),
  (4001, 4501, 1, 'C', 1, 105, 2, 203, 5, 1, 2, '');

insert into id_counter values (5000);
insert into preferences values ('rules', 'external_validation', 'Y');
