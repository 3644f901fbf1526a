/*
 * Plain record of one logged exception with its request and user details, stack trace and remark.
 * Equality is defined by the exception itself rather than by when or where it happened, so two
 * records of the same exception raised at different times or by different users compare equal and
 * hash alike.
 */
using System;

namespace Gallevio.Base.Util.Log
{
    public class ExceptionLogMOD
    {
        #region 字段

        private string guid;
        private string exceptionType;
        private string exceptionMessage;
        private DateTime date;
        private string requestURL;
        private string requestPath;
        private string userHostAddress;
        private string user;
        private bool isAuthenticated;
        private string authenticationType;
        private string stackTrace;
        private string argment;
        private string remark;

        #endregion

        #region 属性

        public string Guid { get => guid; set => guid = value; }
        public string ExceptionType { get => exceptionType; set => exceptionType = value; }
        public string ExceptionMessage { get => exceptionMessage; set => exceptionMessage = value; }
        public DateTime Date { get => date; set => date = value; }
        public string RequestURL { get => requestURL; set => requestURL = value; }
        public string RequestPath { get => requestPath; set => requestPath = value; }
        public string UserHostAddress { get => userHostAddress; set => userHostAddress = value; }
        public string User { get => user; set => user = value; }
        public bool IsAuthenticated { get => isAuthenticated; set => isAuthenticated = value; }
        public string AuthenticationType { get => authenticationType; set => authenticationType = value; }
        public string StackTrace { get => stackTrace; set => stackTrace = value; }
        public string Argment { get => argment; set => argment = value; }
        public string Remark { get => remark; set => remark = value; }
        #endregion

        #region 方法
        /// <summary>
        /// Compares only ExceptionType, ExceptionMessage and StackTrace, using ordinal string
        /// equality; Guid, Date, the request and user fields and Remark are ignored. Two null
        /// fields count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The reference check comes first, so comparing an object with itself skips the field
            // comparisons.
            if (this == obj)
                return true;
            if (obj == null)
                return false;
            ExceptionLogMOD model = obj as ExceptionLogMOD;
            if (model == null)
                return false;
            if (ExceptionType != model.ExceptionType)
                return false;
            if (ExceptionMessage != model.ExceptionMessage)
                return false;
            if (StackTrace != model.StackTrace)
                return false;
            return true;
        }

        /// <summary>
        /// Built from the same three fields as Equals, so equal logs share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // The "\0" separators keep the field boundaries in the key: a type "ab" with message
            // "c" and a type "a" with message "bc" would otherwise both join to "abc" and share a
            // hash.
            return (ExceptionType + "\0" + ExceptionMessage + "\0" + StackTrace).GetHashCode();
        }
        #endregion
    }
}
