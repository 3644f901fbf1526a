/*
 * Masks or wraps listed words found in a text. GetKeyWordArray builds a table of 65536 slots
 * indexed by a word's first character, each slot holding the words that start with it, and every
 * filter call takes such a table. The public calls copy their arguments into instance fields and
 * then run Filter, which walks the text, looks up the slot for each character and uses the first
 * word in that slot that matches. FilterMuliThread splits the text into ranges, runs Filter on
 * each range in its own thread over the same fields, waits for all threads and joins their
 * outputs. Each call replaces the settings left by the previous call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Gallevio.Base.Util.KeyWord
{
    /// <summary>
    /// 关键词过滤及替换帮助类
    /// </summary>
    public class KeyWordHelper
    {
        #region 构造函数

        /// <summary>
        /// No setup is done here; each public call sets the fields it uses.
        /// </summary>
        public KeyWordHelper()
        {
        }

        #endregion 构造函数

        #region 基础函数

        /// <summary>
        /// 根据数组获取一个关键词链表数组
        /// </summary>
        /// <param name="KeyWordList"></param>
        /// <param name="IsIgnoreCase"></param>
        /// <returns></returns>
        public static IList<string>[] GetKeyWordArray(IList<string> KeyWordList, bool IsIgnoreCase)
        {
            // A null or empty list gives null, which every filter method treats as nothing to
            // match, returning the content unchanged.
            if (KeyWordList == null || KeyWordList.Count == 0)
            {
                return null;
            }
            return GetKeyWordArray(KeyWordList.ToArray(), IsIgnoreCase);
        }

        /// <summary>
        /// 根据数组获取一个关键词链表数组
        /// </summary>
        /// <param name="KeyWordList"></param>
        /// <param name="IsIgnoreCase"></param>
        /// <returns></returns>
        public static IList<string>[] GetKeyWordArray(string[] KeyWordList, bool IsIgnoreCase)
        {
            if (KeyWordList == null || KeyWordList.Length == 0)
            {
                return null;
            }

            // One slot per UTF-16 code unit of a word's first character, 0 to 65535, so lookup in
            // Filter is a direct index.
            IList<string>[] resultArr = new List<string>[ushort.MaxValue + 1];
            // Null and empty words are skipped, so a list holding only such words gives an array
            // whose slots are all null rather than null itself.
            foreach (string item in KeyWordList)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                // With case ignored, a word is filed under both cases of its first character: Bad
                // goes under 'b' (98) and 'B' (66). A character with no case difference is filed
                // once. Words keep their own spelling, since Filter compares them
                // case-insensitively.
                if (IsIgnoreCase)
                {
                    int lower = char.ToLower(item[0]);
                    int upper = char.ToUpper(item[0]);

                    AddKey(resultArr, item, lower);
                    if (upper != lower)
                    {
                        AddKey(resultArr, item, upper);
                    }
                }
                else
                {
                    // With case ignored, Filter looks up the lowered character, so a word filed
                    // here under 'B' is found only when Filter also runs case-sensitive.
                    int normal = item[0];
                    AddKey(resultArr, item, normal);
                }
            }

            return resultArr;
        }

        /// <summary>
        /// 添加一个关键词
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="key"></param>
        /// <param name="index"></param>
        private static void AddKey(IList<string>[] arr, string key, int index)
        {
            // Slots are created on first use, so an unused slot stays null and Filter moves past
            // it at once.
            if (arr[index] == null)
            {
                arr[index] = new List<string>();
            }

            // Exact duplicates are stored once. The list keeps input order, and that order decides
            // which word Filter tries first.
            if (!arr[index].Contains(key))
            {
                arr[index].Add(key);
            }
        }

        #endregion 基础函数

        #region 敏感词替换

        #region 变量

        #region 公共部分

        /// <summary>
        /// 禁用词数组
        /// </summary>
        private IList<string>[] KeyWordArray;

        /// <summary>
        /// 是否为过滤，否：替换
        /// </summary>
        private bool IsFilter;

        /// <summary>
        /// 是否忽略大小写
        /// </summary>
        private bool IsIgnoreCase;

        #endregion 公共部分

        #region 单线程使用的变量

        /// <summary>
        /// 需要过滤的原始内容
        /// </summary>
        private string Content;

        /// <summary>
        /// 替换使用的替换字符
        /// </summary>
        private char ReplaceChar;

        #endregion 单线程使用的变量

        #endregion 变量

        #region 替换/过滤

        #region 单线程不支持参数化设定左右位置

        /// <summary>
        /// 过滤敏感词，单线程
        /// </summary>
        /// <param name="Content">过滤内容</param>
        /// <param name="SensitiveArray">敏感词字典</param>
        /// <param name="ReplaceChar">替换时使用的字符</param>
        /// <param name="IsIgnoreCase">是否忽略大小写</param>
        /// <returns></returns>
        public string FilterSingleThread(string Content, IList<string>[] SensitiveArray, char ReplaceChar, bool IsIgnoreCase)
        {
            // Null or empty content, or a null or zero-length table, returns the content
            // unchanged.
            if (string.IsNullOrEmpty(Content))
            {
                return Content;
            }
            if (SensitiveArray == null || SensitiveArray.Length == 0)
            {
                return Content;
            }

            this.Content = Content;
            this.KeyWordArray = SensitiveArray;
            this.ReplaceChar = ReplaceChar;
            this.IsIgnoreCase = IsIgnoreCase;

            //过滤操作
            this.IsFilter = true;

            // Filtering writes one ReplaceChar for each matched character, so the result has the
            // same length as Content.
            StringBuilder resultSB = new StringBuilder(Content.Length);
            Filter(0, Content.Length, resultSB);

            return resultSB.ToString();
        }

        /// <summary>
        /// 过滤敏感词，单线程
        /// </summary>
        /// <param name="Content">需要过滤的东西</param>
        /// <param name="SensitiveArray">敏感词库</param>
        /// <returns></returns>
        public string FilterSingleThread(string Content, IList<string>[] SensitiveArray)
        {
            // Defaults to '*' as the mask and to case-insensitive matching.
            return FilterSingleThread(Content, SensitiveArray, '*', true);
        }

        /// <summary>
        /// 过滤敏感词，多线程
        /// </summary>
        /// <param name="Content">过滤内容</param>
        /// <param name="SensitiveArray">敏感词字典</param>
        /// <param name="ThreadCount">线程数量</param>
        /// <param name="ReplaceChar">替换时使用的字符</param>
        /// <param name="IsIgnoreCase">是否忽略大小写</param>
        /// <returns></returns>
        public string FilterMuliThread(string Content, IList<string>[] SensitiveArray, int ThreadCount, char ReplaceChar, bool IsIgnoreCase)
        {
            if (string.IsNullOrEmpty(Content))
            {
                return Content;
            }
            if (SensitiveArray == null || SensitiveArray.Length == 0)
            {
                return Content;
            }

            // Fewer than two threads throws; FilterSingleThread handles the single-range case.
            if (ThreadCount < 2)
            {
                throw new ArgumentException("线程数量至少2个！");
            }

            this.Content = Content;
            this.KeyWordArray = SensitiveArray;
            this.ReplaceChar = ReplaceChar;
            this.IsIgnoreCase = IsIgnoreCase;

            //过滤操作
            this.IsFilter = true;
            KeyWordThreadMOD[] mods = new KeyWordThreadMOD[ThreadCount];
            for (int i = 0; i < mods.Length; i++)
            {
                //实例化
                mods[i] = new KeyWordThreadMOD();
                // Integer division splits the text into back-to-back ranges: a length of 10 with 3
                // threads gives [0,3), [3,6) and [6,10), and the last range takes the remainder.
                mods[i].MinIndex = Content.Length * i / mods.Length;
                mods[i].MaxIndex = Content.Length * (i + 1) / mods.Length;
                mods[i].SbResult = new StringBuilder(mods[i].MaxIndex - mods[i].MinIndex);

                //启动多线程
                ParameterizedThreadStart start = new ParameterizedThreadStart(FilterThreadStart);
                // The threads are never joined; completion is seen only through each range's
                // IsFinish flag, which the loop below checks every 10 ms.
                Thread th = new Thread(start); th.Start(mods[i]);
            }

            //等待多线程运行结束
            while (true)
            {
                bool allFinish = true;
                for (int i = 0; i < mods.Length; i++)
                {
                    allFinish = allFinish && mods[i].IsFinish;
                }

                if (allFinish)
                {
                    break;
                }

                Thread.Sleep(10);
            }

            //合并多线程处理结果
            StringBuilder SBResult = new StringBuilder(Content.Length);
            for (int i = 0; i < mods.Length; i++)
            {
                // The overshoot is how far chunk i's output ran past its own range [MinIndex,
                // MaxIndex); MinIndex moves up when the previous chunk's overshoot was trimmed.
                int rangeLength = mods[i].MaxIndex - mods[i].MinIndex;
                // For xxabcdefgh, 3 threads and the word abcd, chunk 0 covers xxa but matches abcd
                // from index 2, giving xx**** (6 characters for a range of 3). The overshoot of 3
                // removes chunk 1's output bcd entirely and moves its MinIndex to 6, so the joined
                // text is xx****efgh. Trimming by a count works because filtering writes one
                // output character per input character.
                if (mods[i].SbResult.Length > rangeLength)
                {
                    int overshoot = mods[i].SbResult.Length - rangeLength;
                    mods[i + 1].SbResult.Remove(0, overshoot);
                    mods[i + 1].MinIndex += overshoot;
                }

                SBResult.Append(mods[i].SbResult.ToString());
            }

            return SBResult.ToString();
        }

        /// <summary>
        /// 过滤敏感词，多线程
        /// </summary>
        /// <param name="Content">过滤内容</param>
        /// <param name="SensitiveArray">敏感词字典</param>
        /// <param name="ThreadCount">线程数量</param>
        /// <returns></returns>
        public string FilterMuliThread(string Content, IList<string>[] SensitiveArray, int ThreadCount)
        {
            // Defaults to '*' as the mask and to case-insensitive matching.
            return FilterMuliThread(Content, SensitiveArray, ThreadCount, '*', true);
        }

        /// <summary>
        /// 过滤多线程线程函数
        /// </summary>
        /// <param name="obj"></param>
        private void FilterThreadStart(object obj)
        {
            //获取进程参数
            KeyWordThreadMOD mod = obj as KeyWordThreadMOD;
            // Each thread writes only into its own SbResult but reads the shared Content,
            // KeyWordArray and settings; IsFinish is set only after Filter returns.
            Filter(mod.MinIndex, mod.MaxIndex, mod.SbResult);

            mod.IsFinish = true;
        }

        /// <summary>
        /// 过滤
        /// </summary>
        /// <param name="MinIndex">开始索引</param>
        /// <param name="MaxIndex">结束索引</param>
        /// <param name="sb">用于存储替换后的结果集</param>
        private void Filter(int MinIndex, int MaxIndex, StringBuilder sb)
        {
            // i moves forward by a whole word on a match and by one character otherwise, so
            // matches never overlap.
            for (int i = MinIndex; i < MaxIndex; )
            {
                bool noWordMatched = true;
                // With case ignored, the slot is chosen by the lowered character, which a table
                // built with IsIgnoreCase true fills for both cases.
                int normal = IsIgnoreCase ? char.ToLower(Content[i]) : Content[i];

                //判断是否包含此字符
                if (KeyWordArray[normal] != null)
                {
                    //比较具体内容，判断是否和词汇匹配
                    foreach (string value in KeyWordArray[normal])
                    {
                        int strLength = value.Length;
                        // Words are checked against the end of the whole text, not MaxIndex, so a
                        // word that starts in one thread's range may run into the next range;
                        // FilterMuliThread trims that overlap when joining.
                        if (Content.Length < i + strLength)
                        {
                            //小于长度
                            continue;
                        }

                        //比较每个字符
                        bool isMatch = true;
                        // j starts at i + 1 because the slot lookup has already matched the first
                        // character.
                        for (int j = i + 1; j < i + strLength; j++)
                        {
                            if (IsIgnoreCase)
                            {
                                if (char.ToLower(Content[j]) != char.ToLower(value[j - i]))
                                {
                                    isMatch = false;
                                    break;
                                }
                            }
                            else
                            {
                                if (Content[j] != value[j - i])
                                {
                                    isMatch = false;
                                    break;
                                }
                            }
                        }

                        if (!isMatch)
                        {
                            continue;
                        }

                        //替换/过滤操作
                        //替换是否带有左右留空，true 无空白替换 false 带有空白替换
                        if (!IsFilter)
                        {
                            // Replace mode writes LeftStr, then the matched text as it appears in
                            // Content (not as spelled in the word list), then RightStr, leaving
                            // out null or empty ends. With <b>, </b>, the word bad and case
                            // ignored, BAD becomes <b>BAD</b>.
                            if (!string.IsNullOrEmpty(LeftStr))
                            {
                                sb.Append(LeftStr);
                            }
                        }

                        //执行替换/过滤操作
                        if (IsFilter)
                        {
                            //过滤操作
                            sb.Append(string.Empty.PadLeft(value.Length, ReplaceChar));
                        }
                        else
                        {
                            //替换操作
                            sb.Append(Content.Substring(i, strLength));
                        }

                        //替换是否带有左右留空，true 无空白替换 false 带有空白替换
                        if (!IsFilter)
                        {
                            if (!string.IsNullOrEmpty(RightStr))
                            {
                                sb.Append(RightStr);
                            }
                        }

                        //跳过此词
                        i = i + strLength;
                        // Clears noWordMatched so the matched start character is not appended again
                        // below.
                        noWordMatched = false;
                        // The first matching word in the slot's list is used and later words are
                        // not tried, even longer ones: with the words ab then abc, abcd becomes
                        // **cd.
                        break;
                    }
                }

                //判断是否添加当前索引的元素
                if (noWordMatched)
                {
                    // Unmatched characters are copied unchanged, in their original case.
                    sb.Append(Content[i]);
                    i++;
                }
            }
        }

        #endregion 单线程不支持参数化设定左右位置

        #region 单线程支持参数化设定(左侧字符串 字符 右侧字符串)

        /// <summary>
        /// 替换指定关键词
        /// </summary>
        /// <param name="Content"></param>
        /// <param name="KeyWordArray"></param>
        /// <param name="LeftStr"></param>
        /// <param name="RightStr"></param>
        /// <returns></returns>
        public string Replace(string Content, IList<string>[] KeyWordArray, string LeftStr, string RightStr, bool IsIgnoreCase)
        {
            if (string.IsNullOrEmpty(Content))
            {
                return Content;
            }
            if (KeyWordArray == null || KeyWordArray.Length == 0)
            {
                return Content;
            }

            this.Content = Content;
            this.KeyWordArray = KeyWordArray;
            // LeftStr and RightStr are read only in replace mode, and ReplaceChar is not used
            // there.
            this.LeftStr = LeftStr;
            this.RightStr = RightStr;
            this.IsIgnoreCase = IsIgnoreCase;

            //替换操作
            this.IsFilter = false;

            StringBuilder resultSB = new StringBuilder(Content.Length);
            Filter(0, Content.Length, resultSB);

            return resultSB.ToString();
        }

        /// <summary>
        /// 替换指定关键词为
        /// </summary>
        /// <param name="Content"></param>
        /// <param name="KeyWordArray"></param>
        /// <param name="LeftStr"></param>
        /// <param name="RightStr"></param>
        /// <returns></returns>
        public string Replace(string Content, IList<string>[] KeyWordArray, string LeftStr, string RightStr)
        {
            // Defaults to case-insensitive matching.
            return Replace(Content, KeyWordArray, LeftStr, RightStr, true);
        }

        //替换空格串
        private string LeftStr, RightStr;

        #endregion 单线程支持参数化设定(左侧字符串 字符 右侧字符串)

        #endregion 替换/过滤

        #endregion 敏感词替换
    }
}
