namespace Gallevio.Base.Util
{
    /// <summary>
    /// RTX企业账套信息
    /// </summary>
    public class RTXEnterpriseMOD
    {
        /// <summary>
        ///实例化一个RTX企业账套模型
        /// </summary>
        internal RTXEnterpriseMOD() { }

        /// <summary>
        /// RTX企业账套编号
        /// </summary>
        private string enterpriseNumber;
        /// <summary>
        /// RTX企业账套编号
        /// </summary>
        public string EnterpriseNumber
        {
            get { return enterpriseNumber; }
            // The constructor and every setter are internal, so instances are created and filled
            // only inside this assembly. Outside code can only read them.
            internal set { enterpriseNumber = value; }
        }

        /// <summary>
        /// RTX企业账套名称
        /// </summary>
        private string enterpriseName;
        /// <summary>
        /// RTX企业账套名称
        /// </summary>
        public string EnterpriseName
        {
            get { return enterpriseName; }
            // Internal like the other setters, so callers outside the assembly see a read-only
            // value.
            internal set { enterpriseName = value; }
        }

        /// <summary>
        /// RTX企业账套简称
        /// </summary>
        private string enterpriseShortName;
        /// <summary>
        /// RTX企业账套简称
        /// </summary>
        public string EnterpriseShortName
        {
            get { return enterpriseShortName; }
            internal set { enterpriseShortName = value; }
        }

        /// <summary>
        /// RTX企业账套电话
        /// </summary>
        private string enterprisePhone;
        /// <summary>
        /// RTX企业账套电话
        /// </summary>
        public string EnterprisePhone
        {
            get { return enterprisePhone; }
            internal set { enterprisePhone = value; }
        }

        /// <summary>
        /// RTX企业账套地址
        /// </summary>
        private string enterpriseAddress;
        /// <summary>
        /// RTX企业账套地址
        /// </summary>
        public string EnterpriseAddress
        {
            get { return enterpriseAddress; }
            internal set { enterpriseAddress = value; }
        }

        /// <summary>
        /// RTX企业账套邮箱
        /// </summary>
        private string enterpriseEmail;
        /// <summary>
        /// RTX企业账套邮箱
        /// </summary>
        public string EnterpriseEmail
        {
            get { return enterpriseEmail; }
            internal set { enterpriseEmail = value; }
        }
    }
}
