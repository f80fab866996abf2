/*
 * Loads a plugin assembly from a file path and builds an IOfficeReader from it. GetOfficeReader
 * picks a concrete class whose simple name matches the requested factory name. That class must
 * descend, through its base chain, from a class named IOfficeFactory, which CheckBaseType checks,
 * and its direct base must be abstract. Process then creates the class with its parameterless
 * constructor and calls its CreateInstance with the supplied arguments. Any exception along the
 * way is logged and the caller gets null.
 */
using OfficeRecoveryUIComponent.Reader.Manager;
using PrinoVex.Office.IOffice;
using System;
using System.Reflection;

namespace OfficeRecoveryUIComponent.Manager.Office
{
    /// <summary>
    /// Reader Manager - Provide the appropriate reader instance
    /// </summary>
    class OfficeReaderManager

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OfficeReaderManager" /> class.
        /// </summary>
        internal OfficeReaderManager()
        {
        }

        #region public methods

        /// <summary>
        /// Gets the office reader.
        /// </summary>
        /// <param name="p_objOfficeParams">Reader factory parameters</param>
        /// <returns>Reader object instance</returns>
        internal IOfficeReader GetOfficeReader(OfficeReaderParams p_objOfficeParams)
        {
            // Stays null unless a matching factory yields an IOfficeReader, so null is the failure
            // result.
            IOfficeReader officeReader = null;

            Assembly assembly = null;
            try
            {

                // A null params object gives a null path, which LoadFile rejects with an exception
                // that the catch below logs.
                assembly = Assembly.LoadFile(p_objOfficeParams?.DllPath);

                Type[] types = assembly.GetTypes();


                // The loop does not stop at a match, so if several types match, the last one's
                // reader is returned.
                foreach (Type type in types)
                {
                    // Case-sensitive match on the simple type name, without its namespace.
                    if (type.Name.Equals(p_objOfficeParams.FactoryclassName))
                    {
                        if (!type.IsInterface && type.IsClass)
                        {
                            if (CheckBaseType(type))
                            {
                                // Besides descending from IOfficeFactory, the direct base itself
                                // must be abstract.
                                if (null != type.BaseType && type.BaseType.IsAbstract)
                                {
                                    object objInstance = this.Process(type, type.Name, "CreateInstance", p_objOfficeParams.Parameters);
                                    officeReader = (IOfficeReader)objInstance;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }

            return officeReader;
        }
        #endregion public methods

        /// <summary>
        /// Checks the base name for the object type
        /// </summary>
        /// <param name="p_type">Object type as parameter</param>
        /// <returns>Boolean</returns>
        private bool CheckBaseType(Type p_type)
        {
            if (p_type != null)
            {
                if (p_type.BaseType != null)
                {
                    // The walk stops with false at Object. For C : B, B : IOfficeFactory, the call
                    // for C sees base B, recurses into B, then finds IOfficeFactory and returns
                    // true.
                    if (string.Compare(p_type.BaseType.Name.ToLower(), "object", false) != 0)
                    {
                        if (string.Compare(p_type.BaseType.Name, "IOfficeFactory", false) == 0) return true;
                        return this.CheckBaseType(p_type.BaseType);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Processes the specified p_type.
        /// </summary>
        /// <param name="p_type">The p_type.</param>
        /// <param name="p_strClassName">Name of the p_STR class.</param>
        /// <param name="p_strMethodName">Name of the p_STR method.</param>
        /// <param name="p_objParameterForTheMethod">The p_obj parameter for the method.</param>
        /// <returns>return the object</returns>
        private object Process(Type p_type, string p_strClassName, string p_strMethodName, object[] p_objParameterForTheMethod)
        {
            object objReturn = null;
            MethodInfo method = null;
            ConstructorInfo ctor = null;
            object objInstance = null;
            Type type = p_type;
            Type[] parameterTypes = null;
            int count = 0;

            try
            {
                // The array length equals the argument count. For arguments {"a.docx", 2} the
                // types are {String, Int32}, so GetMethod needs an overload with exactly those
                // runtime types.
                parameterTypes = new Type[p_objParameterForTheMethod.GetUpperBound(0) + 1];

                foreach (object param in p_objParameterForTheMethod)
                {
                    // A null argument leaves its slot null, and GetMethod rejects a null element,
                    // so the call fails into the catch and returns null.
                    if (null != param)
                        parameterTypes[count] = param.GetType();

                    count++;
                }

                method = type.GetMethod(p_strMethodName, parameterTypes);
                // Needs a public parameterless constructor; without one ctor is null, Invoke
                // throws, and null is returned after logging.
                ctor = type.GetConstructor(Type.EmptyTypes);
                objInstance = ctor.Invoke(null);
                objReturn = method.Invoke(objInstance, p_objParameterForTheMethod);
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
            finally
            {
                method = null;
                ctor = null;
                objInstance = null;
                type = null;
                parameterTypes = null;
            }

            return objReturn;
        }
    }
}
