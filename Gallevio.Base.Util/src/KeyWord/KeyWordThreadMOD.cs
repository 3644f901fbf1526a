/*
 * Holds one thread's share of a multi-threaded filter: the text range [MinIndex, MaxIndex) it
 * scans, the StringBuilder it writes its output to, and a flag set when the thread is done.
 */
using System.Text;

namespace Gallevio.Base.Util.KeyWord
{
    /// <summary>
    /// 关键词替换过程中的实例化类
    /// </summary>
    internal class KeyWordThreadMOD
    {
        /// <summary>
        /// 开始索引
        /// </summary>
        private int mMinIndex;

        /// <summary>
        /// 结束索引
        /// </summary>
        private int mMaxIndex;

        private StringBuilder mSBResult;

        /// <summary>
        /// Set by the worker thread after its Filter call returns; FilterMuliThread polls it before
        /// joining the outputs.
        /// </summary>
        private bool mIsFinish;

        /// <summary>
        /// 开始索引
        /// </summary>
        public int MinIndex
        {
            get { return mMinIndex; }
            set { mMinIndex = value; }
        }

        /// <summary>
        /// 结束索引
        /// </summary>
        public int MaxIndex
        {
            get { return mMaxIndex; }
            set { mMaxIndex = value; }
        }

        public StringBuilder SbResult
        {
            get { return mSBResult; }
            set { mSBResult = value; }
        }

        public bool IsFinish
        {
            get { return mIsFinish; }
            set { mIsFinish = value; }
        }
    }
}
