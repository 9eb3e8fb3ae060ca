/*
 * Custom exception base class that carries a set of named error details alongside the usual
 * message and inner exception. Callers add details with AddErrorInfo, and GetExceptionFiledsInfo
 * later flattens them into one readable string.
 */
using System;
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.ExceptionManager
{
    public class CustomBaseException : Exception
    {
        /// <summary>
        /// Every constructor creates this empty, so it exists before AddErrorInfo is first called.
        /// </summary>
        protected Dictionary<string, string> ErrorInfos;

        protected object _dataObj;
        protected string _logMessage;
        protected Type _typeName;
        public CustomBaseException() :
            base()
        {
            ErrorInfos = new Dictionary<string, string>();
        }
        public CustomBaseException(String message) :
            base(message)
        {
            ErrorInfos = new Dictionary<string, string>();
        }
        public CustomBaseException(String message, Exception innerException) :
            base(message, innerException)
        {
            ErrorInfos = new Dictionary<string, string>();
        }
        /// <summary>
        /// The dictionary starts empty here because no entries are read back from info.
        /// </summary>
        protected CustomBaseException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
            ) :
            base(info, context)
        {
            ErrorInfos = new Dictionary<string, string>();
        }
        /// <summary>
        /// Adding a name that already exists replaces its value instead of throwing, so the last
        /// value written wins.
        /// </summary>
        public void AddErrorInfo(string name, string value)
        {
            if (ErrorInfos.ContainsKey(name))
            {
                ErrorInfos[name] = value;
            }
            else
            {
                ErrorInfos.Add(name, value);
            }
        }
        /// <summary>
        /// Returns an empty string when there are no entries. Otherwise it returns a fixed header
        /// followed by one key/value segment per entry, each ending in a semicolon, in dictionary
        /// enumeration order.
        /// </summary>
        public virtual string GetExceptionFiledsInfo()
        {
            string retValue = string.Empty;
            if (ErrorInfos != null && ErrorInfos.Count > 0)
            {
                retValue = "错误信息:";
                foreach (KeyValuePair<string, string> item in ErrorInfos)
                {
                    retValue += "错误项:" + item.Key + ",值:" + item.Value + ";";
                }
            }
            return retValue;
        }
    }
}
