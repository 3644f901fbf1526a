/*
 * Holds one permission entry for a user: an identity and whether it is allowed. The internal
 * constructor and setters mean that only code in this assembly, such as
 * RTXHelper.GetUserPermissionList, creates and fills it.
 */
namespace Gallevio.Base.Util
{
    /// <summary>
    /// 对用户的具体权限
    /// </summary>
    public class RTXUserPermissionMOD
    {
        private string identity;
        private bool isAllow;

        internal RTXUserPermissionMOD()
        {
        }

        /// <summary>
        /// 功能权限唯一标识
        /// </summary>
        public string Identity
        {
            get { return identity; }
            internal set { identity = value; }
        }

        /// <summary>
        /// 是否允许
        /// </summary>
        public bool IsAllow
        {
            get { return isAllow; }
            internal set { isAllow = value; }
        }
    }
}
