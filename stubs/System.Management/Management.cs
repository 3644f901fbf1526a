using System;

namespace System.Management
{
    public class SelectQuery
    {
        public SelectQuery(string queryOrClassName) { throw new NotImplementedException(); }
    }

    public class ManagementBaseObject
    {
        public object this[string propertyName] { get { throw new NotImplementedException(); } }
    }

    public class ManagementObject : ManagementBaseObject
    {
        public ManagementBaseObject GetMethodParameters(string methodName) { throw new NotImplementedException(); }
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options) { throw new NotImplementedException(); }
    }

    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(SelectQuery query) { throw new NotImplementedException(); }
        public System.Collections.Generic.IEnumerable<ManagementObject> Get() { throw new NotImplementedException(); }
    }
}
