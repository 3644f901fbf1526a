/*
 * Plain data holder for six values, each kept in a private field behind a property with a public
 * getter and an internal setter. It has no logic, and its internal constructor means only code in
 * this assembly can create and fill an instance.
 */
namespace Gallevio.Base.Util
{
    /// <summary>
    /// RTX权限的实体
    /// </summary>
    public class RTXPermissionMOD
    {
        /// <summary>
        /// 识别符
        /// </summary>
        private string mIdentity;

        /// <summary>
        /// 所有用户用,分开 权限的名称
        /// </summary>
        private string mName;

        /// <summary>
        /// 扩展值
        /// </summary>
        private long mTag;

        /// <summary>
        /// 权限的描述信息
        /// </summary>
        private string mExtensionInfo;

        /// <summary>
        /// ExtensionInfo and Description are separate fields, and each property reads and writes
        /// only its own; both stay null until set.
        /// </summary>
        private string mDescription;

        /// <summary>
        /// Held as a long like Tag, and 0 until set.
        /// </summary>
        private long mDefaultAllow;

        /// <summary>
        /// Internal, so instances come only from code in this assembly, which also fills them
        /// through the internal setters.
        /// </summary>
        internal RTXPermissionMOD()
        {
        }

        /// <summary>
        /// 识别符
        /// </summary>
        public string Identity
        {
            get
            {
                return this.mIdentity;
            }

            // Every setter is internal, so code outside this assembly can read these values but
            // cannot change them.
            internal set
            {
                this.mIdentity = value;
            }
        }

        /// <summary>
        /// 所有用户用,分开 权限的名称
        /// </summary>
        public string Name
        {
            get
            {
                return this.mName;
            }

            internal set
            {
                this.mName = value;
            }
        }

        /// <summary>
        /// 扩展值
        /// </summary>
        public long Tag
        {
            get
            {
                return this.mTag;
            }

            internal set
            {
                this.mTag = value;
            }
        }

        /// <summary>
        /// 权限的描述信息
        /// </summary>
        public string ExtensionInfo
        {
            get
            {
                return this.mExtensionInfo;
            }

            internal set
            {
                this.mExtensionInfo = value;
            }
        }

        public string Description
        {
            get
            {
                return this.mDescription;
            }

            internal set
            {
                this.mDescription = value;
            }
        }

        public long DefaultAllow
        {
            get
            {
                return this.mDefaultAllow;
            }

            internal set
            {
                this.mDefaultAllow = value;
            }
        }
    }
}
