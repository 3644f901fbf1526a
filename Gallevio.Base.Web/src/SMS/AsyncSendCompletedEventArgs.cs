/*
 * Carries the outcome of an asynchronous send to the completion callback. The base class keeps
 * Error and UserState, Cancelled is always false, and Results holds one entry per phone number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Gallevio.Base.Web.SMS
{
    /// <summary>
    /// 异步发送完成时交给回调的参数：错误（Error）、发送结果和调用者的参数（UserState）
    /// </summary>
    public class AsyncSendCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// 每个手机号的发送结果，出错时为null
        /// </summary>
        public IList<MessageResultMOD> Results { get; private set; }


        /// <summary>
        /// 发送出错时error不为null，results为null
        /// </summary>
        public AsyncSendCompletedEventArgs(Exception error, IList<MessageResultMOD> results, object userState)
            : base(error, false, userState)
        {
            Results = results;
        }
    }
}
