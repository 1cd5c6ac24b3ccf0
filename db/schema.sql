-- Tables of the Melradex rules engine: the rule repository, its id counter and preferences,
-- and the data dictionary the rules are written against.

-- Rule repository (RuleBase)
drop table if exists rule_group;
create table rule_group (
  group_id int not null default 0 primary key,
  parent_id int not null default 0,
  group_name varchar(255) not null default '',
  proj_id int not null default 0,
  plant_id int not null default 0,
  area_id int not null default 0,
  unit_id int not null default 0,
  eng_proj_id int not null default 0,
  eng_ref_id int not null default 0,
  chg_num int not null default 0,
  chg_status varchar(1) not null default '',
  user_name varchar(64) not null default '',
  chg_date datetime null,
  site_id int not null default 0
);

-- A rule the rule manager adds as a tree node (RuleBase.AddNewRow) has no priority, items, type,
-- level or relation until it is edited.
drop table if exists rule_general;
create table rule_general (
  rule_id int not null default 0 primary key,
  rule_name varchar(255) not null default '',
  rule_desc varchar(1000) not null default '',
  enable_flg varchar(1) not null default '',
  priority int null default 0,
  group_id int not null default 0,
  standalone_flg varchar(1) not null default '',
  item1_id int null default 0,
  item2_id int null default 0,
  rule_type int null default 0,
  rule_level int null default 0,
  relation_id int null default 0,
  proj_id int not null default 0,
  plant_id int not null default 0,
  area_id int not null default 0,
  unit_id int not null default 0,
  eng_proj_id int not null default 0,
  eng_ref_id int not null default 0,
  chg_num int not null default 0,
  chg_status varchar(1) not null default '',
  user_name varchar(64) not null default '',
  chg_date datetime null,
  site_id int not null default 0
);

-- condition_type: F filter, C consistency
drop table if exists rule_detail;
create table rule_detail (
  rule_id int not null default 0,
  rule_detail_id int not null default 0,
  rule_seq int not null default 0,
  condition_type varchar(1) not null default '',
  item1_id int not null default 0,
  attribute1_id int not null default 0,
  func1 varchar(32) not null default '',
  start1 int not null default 0,
  len1 int not null default 0,
  item2_id int not null default 0,
  attribute2_id int not null default 0,
  func2 varchar(32) not null default '',
  start2 int not null default 0,
  len2 int not null default 0,
  copy_oper int not null default 0,
  compare_oper int not null default 0,
  rule_status int not null default 0,
  logical_oper int not null default 0,
  type_consistency int not null default 0,
  property_value varchar(255) not null default '',
  proj_id int not null default 0,
  plant_id int not null default 0,
  area_id int not null default 0,
  unit_id int not null default 0,
  eng_proj_id int not null default 0,
  eng_ref_id int not null default 0,
  chg_num int not null default 0,
  chg_status varchar(1) not null default '',
  user_name varchar(64) not null default '',
  chg_date datetime null,
  site_id int not null default 0,
  primary key (rule_id, rule_detail_id)
);

-- The last id handed out (SqlExecuter.GetNextID); rule ids 101-3999 are system rules.
drop table if exists id_counter;
create table id_counter (
  last_id int not null default 0
);

drop table if exists preferences;
create table preferences (
  section varchar(64) not null default '',
  name varchar(64) not null default '',
  value varchar(255) not null default '',
  primary key (section, name)
);

-- Data dictionary (SpiDataCoordinator, DataPileHelper). A column is named after the key that reads it.
-- Tables, with the column that names a row.
drop table if exists dd_entity;
create table dd_entity (
  entitynumber int not null default 0 primary key,
  tablename varchar(64) not null default '',
  namecolumn varchar(64) not null default ''
);

drop table if exists dd_item;
create table dd_item (
  itemid int not null default 0 primary key,
  name varchar(64) not null default '',
  displayname varchar(64) not null default '',
  basetable varchar(64) not null default ''
);

-- Attributes of items (itemid 0: a column no item shows). A value held in a supporting table
-- has referencetoattr 'table.column' and path, the relation from that table to the item.
drop table if exists dd_attribute;
create table dd_attribute (
  attributeid int not null default 0 primary key,
  itemid int not null default 0,
  name varchar(64) not null default '',
  displayname varchar(64) not null default '',
  columnname varchar(64) not null default '',
  basetable varchar(64) not null default '',
  datatype varchar(16) not null default '',
  isdisplayed varchar(1) not null default 'Y',
  isenum varchar(1) not null default 'N',
  referencetoattr varchar(128) not null default '',
  referencetosql varchar(255) not null default '',
  referencedfromsql varchar(255) not null default '',
  isreferenceto varchar(1) not null default 'N',
  isreferencedfrom varchar(1) not null default 'N',
  path varchar(16) not null default ''
);

-- datatype of a column: L<entity number> for a lookup table, C<codelist number> for a codelist
drop table if exists dd_meta_attribute;
create table dd_meta_attribute (
  columnname varchar(64) not null default '' primary key,
  datatype varchar(16) not null default ''
);

-- A relation between two tables; each end lists the ids of its corresponding attributes.
drop table if exists dd_relation;
create table dd_relation (
  relationid int not null default 0 primary key,
  name varchar(64) not null default '',
  sourceentity int not null default 0,
  destentity int not null default 0,
  sourcecoratt varchar(64) not null default '',
  destcoratt varchar(64) not null default ''
);

drop table if exists Codelists;
create table Codelists (
  codelist_number int not null default 0,
  codelist_index int not null default 0,
  codelist_text varchar(255) not null default '',
  primary key (codelist_number, codelist_index)
);
