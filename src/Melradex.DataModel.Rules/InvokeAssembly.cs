/*
 * Finds a plugin DLL in a folder and calls a method on one of its classes by reflection, through
 * the spiExtendedService interface. FindPlugins must run first: it clears _Plugins and, via
 * IsAssembly and AddPlugin, registers the matching assembly only if it has a public concrete type
 * implementing that interface. InvokeAssemble then looks the plugin up by name, finds the class
 * and the interface method, converts '!'-separated text arguments to the parameter types and
 * invokes the method on a fresh instance. For "validation" and "calculation" methods it then reads
 * the plugin's errdesc/errcode members. Success travels back in CalcReturnInfo.bRet, while
 * ErrorCode and ErrorText on this instance describe only the most recent call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SPIExternalService;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace Melradex.DataModel.Rules
{
    class InvokeAssembly
    {
        /// <summary>
        /// Number of plugins registered by the current FindPlugins pass; reset along with the
        /// dictionary.
        /// </summary>
        private int _pluginsCount;

        /// <summary>
        /// Starts at 1 and is set to 0 on entry to InvokeAssemble. Negative values mark the failing
        /// stage: -1 lookup, -13 unsupported parameter type, -100 argument conversion, -120
        /// splitting, -130 reading modules or types, -140 invocation, -200 loading or registering.
        /// A failed validation may instead carry the plugin's own code.
        /// </summary>
        public int ErrorCode = 1;
        public string ErrorText;

        /// <summary>
        /// Keyed by the assembly's simple name as the assembly reports it; GetPluginAssembly
        /// compares keys case-insensitively and ignores trailing whitespace.
        /// </summary>
        public Dictionary<string, Plugin> _Plugins = new Dictionary<string, Plugin>();
        public Plugin _objSelectedPlugin;


        /// <summary>
        /// Linear scan of _Plugins; on a match it also records the entry in _objSelectedPlugin.
        /// When nothing matches it returns null and leaves _objSelectedPlugin unchanged.
        /// </summary>
        public Assembly GetPluginAssembly(string AssemblyName)
        {
            foreach (KeyValuePair<string, Plugin> kvp in _Plugins)
            {
                if (kvp.Key.ToLower().TrimEnd() == AssemblyName.ToLower().TrimEnd())
                {
                    _objSelectedPlugin = kvp.Value;
                    return kvp.Value.Instance;
                }
            }
            return null;
        }
        /// <summary>
        /// strArguments holds values in parameter order separated by '!'; Param is handed to every
        /// parameter whose type name contains "parminfo". The returned object's bRet is false on
        /// every failure path.
        /// </summary>
        public SPIExternalService.CalcReturnInfo InvokeAssemble(string strAssemblyName, string strClassName, string strFunctionName,string strArguments, ParmInfo Param)
        {
            bool _bIsClassExist = false;
            bool bIsAssemblyExist = false;
            bool bIsFunctionExist = false;
            ErrorCode = 0;
            ErrorText = "";
            CalcReturnInfo objCalcReturnInfo = new CalcReturnInfo(); 

            try
            {
                MethodInfo[] methodinfoArry = null;
                MethodInfo[] methodinfoArryClass = null;
                string[] stResult = null;

                // A null or empty string leaves stResult null, so any parameter that needs a text
                // value then fails conversion with -100.
                if (strArguments != null && strArguments != "")
                {
                    try
                    {
                        // Empty segments are kept: "5!!x" yields three entries, the middle one "".
                        stResult = strArguments.Split('!');
                    }
                    catch (Exception ex)
                    {
                        ErrorText = ex.Message;
                        ErrorCode = -120;
                        objCalcReturnInfo.bRet = false;
                        return (objCalcReturnInfo);
                    }
                }

                int nArgCount = 0;
                // A null result means FindPlugins did not register this name.
                Assembly pluginAssembly = GetPluginAssembly(strAssemblyName);
                if (pluginAssembly == null)
                {
                    ErrorText = "Assembly/Functionality not exist";
                    ErrorCode = -1;
                    objCalcReturnInfo.bRet = false;
                    return (objCalcReturnInfo);
                }

                System.Reflection.Module[] modules;

                try
                {
                    modules = pluginAssembly.GetModules();
                }
                catch (Exception ex)
                {
                    ErrorText = ex.Message;
                    ErrorCode = -130;
                    objCalcReturnInfo.bRet = false;
                    return (objCalcReturnInfo);
                }

                // The key matched in GetPluginAssembly is this assembly's own simple name, so this
                // containment test holds for each of its modules.
                foreach (Module m in modules)
                {
                    // Checking for the module name
                    if (strAssemblyName.ToLower().Contains(m.Assembly.GetName().Name.ToLower()))
                    {
                        bIsAssemblyExist = true;
                        Type[] types;
                        try
                        {
                            types = m.GetTypes();
                        }
                        catch (Exception ex)
                        {
                            ErrorText = ex.Message;
                            ErrorCode = -130;
                            objCalcReturnInfo.bRet = false;
                            return (objCalcReturnInfo);
                        }

                        foreach (Type t in types)
                        {
                            // Checking for the type
                            if (t.Name.ToLower().TrimEnd() == strClassName.ToLower().TrimEnd())
                            {
                                _bIsClassExist = true;


                                Type[] interfaces = t.GetInterfaces();
                                for (int i = 0; i < interfaces.Length; i++)
                                {
                                    // Checking for the interface  
                                    if (interfaces[i].FullName.ToLower() == "spiexternalservice.spiextendedservice")
                                    {
                                        methodinfoArry = t.GetInterfaceMap(interfaces[i]).TargetMethods;
                                        methodinfoArryClass = t.GetInterfaceMap(interfaces[i]).InterfaceMethods;
                                        break;
                                    }
                                }

                                // A class that does not implement the interface leaves the array
                                // null, which is replaced by an empty one so control reaches
                                // "Function not found".
                                foreach (MethodInfo miMember in methodinfoArryClass ?? new MethodInfo[0])
                                {
                                    // Checking for the method
                                    if (miMember.Name.ToLower().TrimEnd() == strFunctionName.ToLower().TrimEnd())
                                    {
                                        bIsFunctionExist = true;
                                        ParameterInfo[] parameters = miMember.GetParameters();
                                        object[] functionArguments = new object[parameters.Length];
                                        // nArgCount indexes both functionArguments and stResult,
                                        // so parameter j takes segment j even when slot j is a
                                        // ParmInfo. For parameters (ParmInfo, int, string) and
                                        // "x!7!abc", segment "x" is skipped, 7 goes to the int and
                                        // "abc" to the string.
                                        for (int j = 0; j < parameters.Length; j++, nArgCount++)
                                        {
                                            ParameterInfo param = parameters[j];
                                            Type ParDataType = param.ParameterType;

                                            // Parameter types are matched by substring of the type
                                            // name, in this order: parminfo, int/long, dec/real,
                                            // string/char, bool. Double and Single match none and
                                            // end at -13.
                                            if (ParDataType.Name.ToLower().Contains("parminfo"))
                                            {
                                                try
                                                {
                                                    functionArguments[nArgCount] = Param;
                                                   
                                                }
                                                catch ( Exception ex)
                                                {
                                                    ErrorText = ex.Message;
                                                    ErrorCode = -100;
                                                    objCalcReturnInfo.bRet = false;
                                                    return (objCalcReturnInfo);
                                                }
                                                continue;
                                            }

                                            if (ParDataType.Name.ToLower().Contains("int") || ParDataType.Name.ToLower().Contains("long"))
                                            {
                                                try
                                                {
                                                    // Too few segments makes the index throw, which is
                                                    // reported as -100 like a bad number.
                                                    functionArguments[nArgCount] = Convert.ToInt32(stResult[nArgCount]);
                                                }
                                                catch (Exception ex)
                                                {
                                                    ErrorText = ex.Message;
                                                    ErrorCode = -100;
                                                    objCalcReturnInfo.bRet = false;
                                                    return (objCalcReturnInfo);
                                                }
                                                continue;
                                            }
                                            if (ParDataType.Name.ToLower().Contains("dec") || ParDataType.Name.ToLower().Contains("real"))
                                            {
                                                try
                                                {
                                                    // Convert.ToDecimal parses with the current culture,
                                                    // so whether "2.5" or "2,5" is accepted depends on
                                                    // the machine's locale.
                                                    functionArguments[nArgCount] = Convert.ToDecimal(stResult[nArgCount]);
                                                }
                                                catch (Exception ex)
                                                {
                                                    ErrorText = ex.Message;
                                                    ErrorCode = -100;
                                                    objCalcReturnInfo.bRet = false;
                                                    return (objCalcReturnInfo);
                                                }
                                                continue;
                                            }
                                            if (ParDataType.Name.ToLower().Contains("string") || ParDataType.Name.ToLower().Contains("char"))
                                            {
                                                try
                                                {
                                                    // For a Char parameter ChangeType needs a segment of
                                                    // exactly one character; a String parameter receives
                                                    // the segment unchanged.
                                                    functionArguments[nArgCount] = Convert.ChangeType(stResult[nArgCount], ParDataType);
                                                }
                                                catch (Exception ex)
                                                {
                                                    ErrorText = ex.Message;
                                                    ErrorCode = -100;
                                                    objCalcReturnInfo.bRet = false;
                                                    return (objCalcReturnInfo);
                                                }
                                                continue;

                                            }
                                            if (ParDataType.Name.ToLower().Contains("bool"))
                                            {
                                                try
                                                {
                                                    // Accepts "true"/"false" in any case; "1" or "0"
                                                    // throws and gives -100.
                                                    functionArguments[nArgCount] = Convert.ToBoolean(stResult[nArgCount]);
                                                }
                                                catch (Exception ex)
                                                {
                                                    ErrorText = ex.Message;
                                                    ErrorCode = -100;
                                                    objCalcReturnInfo.bRet = false;
                                                    return (objCalcReturnInfo);
                                                }
                                                continue;
                                            }
                                            // Any other parameter type stops the call before an
                                            // instance is created.
                                            ErrorText = "Parameter Type not supported";
                                            ErrorCode = -13;
                                            objCalcReturnInfo.bRet = false;
                                            return (objCalcReturnInfo);
                                        }

                                        try
                                        {
                                            object objInvokeResult;
                                            // Each call builds a new instance, allowing a
                                            // non-public parameterless constructor. The errdesc
                                            // and errcode members are then read from this same
                                            // instance, so they reflect this call only.
                                            object objectinst = Activator.CreateInstance(t, true);
                                            objInvokeResult = miMember.Invoke(objectinst, functionArguments);
                                            ErrorText = "";
                                            // Checked before "calculation", so a name containing
                                            // both words is handled as a validation. A result that
                                            // is not a bool makes the cast throw, giving -140.
                                            if (strFunctionName.ToLower().Contains("validation"))
                                            {
                                                if (!(bool)objInvokeResult)
                                                {
                                                    // Every target method whose name contains "errdesc"
                                                    // or "errcode" is called; if several match, the last
                                                    // one wins.
                                                    foreach (MethodInfo memMember in methodinfoArry)
                                                    {
                                                        if (memMember.Name.ToLower().Contains("errdesc")) //To fetch the description of validation failure
                                                        {
                                                            objInvokeResult = memMember.Invoke(objectinst, null);
                                                            ErrorText = (string)objInvokeResult;
                                                        }
                                                        if (memMember.Name.ToLower().Contains("errcode")) //To fetch the validation code
                                                        {
                                                            objInvokeResult = memMember.Invoke(objectinst, null);
                                                            // Codes outside the Int16 range throw and become
                                                            // -140. A reported 0 is replaced by -100 so that a
                                                            // failed validation always carries a nonzero code.
                                                            ErrorCode = Convert.ToInt16(objInvokeResult);
                                                            if (ErrorCode == 0)//invalid return code
                                                            {
                                                                ErrorCode = -100;
                                                            }
                                                        }
                                                    }
                                                    objCalcReturnInfo.bRet = false;
                                                    return objCalcReturnInfo;
                                                }
                                                else
                                                {
                                                    objCalcReturnInfo.bRet = true;
                                                    return objCalcReturnInfo;
                                                }
                                            }
                                            // Success requires both bRet true from the plugin and
                                            // an errcode of 0. A class with no errcode member
                                            // keeps the 0 set just below, so bRet alone decides.
                                            if (strFunctionName.ToLower().Contains("calculation"))
                                            {
                                                ErrorCode = 0;
                                                // The plugin's own CalcReturnInfo replaces the local
                                                // one; a null result gives a NullReferenceException
                                                // when bRet is read, reported as -140.
                                                objCalcReturnInfo = (CalcReturnInfo)objInvokeResult;

                                                foreach (MethodInfo memMember in methodinfoArry)
                                                {
                                                    if (memMember.Name.ToLower().Contains("errdesc")) //To fetch the description of calculation failure
                                                    {
                                                        objInvokeResult = memMember.Invoke(objectinst, null);
                                                        ErrorText = (string)objInvokeResult;
                                                    }
                                                    if (memMember.Name.ToLower().Contains("errcode")) //To fetch the calculation code
                                                    {
                                                        objInvokeResult = memMember.Invoke(objectinst, null);
                                                        ErrorCode = Convert.ToInt16(objInvokeResult);
                                                    }
                                                }
                                                if (ErrorCode == 0 && objCalcReturnInfo.bRet == true)
                                                {

                                                    return objCalcReturnInfo;
                                                }
                                                else
                                                {
                                                    objCalcReturnInfo.bRet = false;
                                                    return (objCalcReturnInfo);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ErrorText = ex.Message;
                                            ErrorCode = -140;
                                            objCalcReturnInfo.bRet = false;
                                            return (objCalcReturnInfo);
                                        }

                                    }
                                }
                                if (bIsFunctionExist == false)
                                {
                                    ErrorText = "Function not found";
                                    ErrorCode = -1;
                                    objCalcReturnInfo.bRet = false;
                                    return (objCalcReturnInfo);
                                }
                            }
                        }
                        if (_bIsClassExist == false)
                        {
                            ErrorText = "Class Not Found";
                            ErrorCode = -1;
                            objCalcReturnInfo.bRet = false;
                            return (objCalcReturnInfo);
                        }
                    }
                }
                if (bIsAssemblyExist == false)
                {
                    ErrorText = "Assembly not found";
                    ErrorCode = -1;
                    objCalcReturnInfo.bRet = false;
                    return (objCalcReturnInfo);
                }
                // Reached when the function was found and invoked but its name contains neither
                // "validation" nor "calculation": the method has run, but its result is discarded
                // and the call reports -1.
                ErrorText = "Invokation Failed";
                ErrorCode = -1;
                objCalcReturnInfo.bRet = false;
                return (objCalcReturnInfo);
            }
            catch (Exception ex)
            {
                ErrorText = ex.Message;
                ErrorCode = -1;
                objCalcReturnInfo.bRet = false;
                return (objCalcReturnInfo);
            }
        }
        /// <summary>
        /// Rebuilds the registry from scratch each call, so only the most recently requested
        /// assembly stays registered. Only the top directory is scanned, and the file name must
        /// equal strAssemblyName + ".DLL" ignoring case. A missing folder makes Directory.GetFiles
        /// throw out of this method.
        /// </summary>
        public void FindPlugins(string pluginsPath, string strAssemblyName)
        {
            _Plugins.Clear();
            _pluginsCount = 0;
            string[] dllPath = Directory.GetFiles(pluginsPath, "*.dll");
            foreach (string pluginPath in dllPath)
            {
                // Split to get the name

                FileInfo fileObj = new FileInfo(pluginPath);
                if (fileObj.Name.ToUpper().Equals(strAssemblyName.ToUpper() + ".DLL"))
                {
                    AddPlugin(fileObj.FullName, strAssemblyName);
                }
            }
        }
        /// <summary>
        /// Registers at most one entry, holding the loaded Assembly rather than an instance. A
        /// GetTypes failure records only ErrorText and leaves ErrorCode as it was, so nothing is
        /// registered.
        /// </summary>
        private void AddPlugin(string FileName, string strAssemblyName)
        {
            try
            {
                if (IsAssembly(FileName))
                {
                    Assembly pluginAssembly = null;
                    try
                    {
                        pluginAssembly = Assembly.LoadFrom(FileName);
                    }
                    catch (Exception Ex)
                    {
                        ErrorText = Ex.Message + " " + FileName;
                        ErrorCode = -200;
                        return;
                    }

                    Type[] pluginTypes = null;
                    try
                    {
                        pluginTypes = pluginAssembly.GetTypes();
                    }
                    catch (Exception Ex)
                    {
                        ErrorText = Ex.Message + " " + FileName;
                    }

                    if (pluginTypes != null)
                    {
                        foreach (Type pluginType in pluginTypes)
                        {
                            if (pluginType.IsPublic && !pluginType.IsAbstract)
                            {
                                Type baseType = null;
                                try
                                {
                                    // The name lookup ignores case; if it finds more than one
                                    // match, it throws AmbiguousMatchException, which is recorded
                                    // and the type is skipped.
                                    baseType = pluginType.GetInterface("SPIExternalService.spiExtendedService", true);
                                }
                                catch (Exception Ex)
                                {
                                    ErrorText = Ex.Message;
                                }
                                // The assembly's internal name must also equal the requested name,
                                // so a renamed file whose assembly name differs is skipped.
                                if (baseType != null && (pluginAssembly.GetName().Name).ToLower()== strAssemblyName.ToLower())
                                {
                                    
                                    // Loading structure

                                    Plugin Plugin = new Plugin();
                                    Plugin.AssemblyName = pluginAssembly.GetName().Name;
                                    Plugin.Instance = pluginAssembly;

                                    try
                                    {
                                        // Dictionary.Add throws on a duplicate key; that case is
                                        // recorded as -200.
                                        _Plugins.Add(Plugin.AssemblyName, Plugin);
                                        _pluginsCount++;
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorText = ex.Message;
                                        ErrorCode = -200;
                                    }
                                    Plugin = null;
                                    baseType = null;
                                    pluginAssembly = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorText = ex.Message;
            }
        }

        /// <summary>
        /// Paths containing "Interop." (case-sensitive, anywhere in the full path) are rejected.
        /// Otherwise AssemblyName.GetAssemblyName reads the manifest, which throws for native DLLs
        /// and unreadable files, giving false.
        /// </summary>
        private bool IsAssembly(string strFileName)
        {
            //Bug#8270 Ignore the Interop Files also
            if (!strFileName.Contains("Interop."))
            {
                try
                {
                    AssemblyName assemName = AssemblyName.GetAssemblyName(strFileName);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


    }
}
