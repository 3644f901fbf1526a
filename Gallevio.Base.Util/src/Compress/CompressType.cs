namespace Gallevio.Base.Util.Compress
{
    /// <summary>
    /// 压缩类型枚举
    /// </summary>
    public enum CompressType
    {
        /// <summary>
        /// 存储无压缩
        /// </summary>
        Store = 0,

        /// <summary>
        /// 最快压缩速度
        /// </summary>
        Fastest = 1,

        /// <summary>
        /// 压缩速度中-快
        /// </summary>
        Fast = 2,

        /// <summary>
        /// 比较普通的压缩速度
        /// </summary>
        Conventional = 3,

        /// <summary>
        /// 良好的压缩速度
        /// </summary>
        Good = 4,

        /// <summary>
        /// 最佳的压缩速度
        /// </summary>
        Optimal = 5
    }
}
