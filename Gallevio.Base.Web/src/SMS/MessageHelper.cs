/*
 * Sends an SMS text to one or more mobile numbers, either synchronously through Send or on a new
 * thread through AsyncSend. The string overloads turn a comma-separated number list into a
 * MessageMOD through GetMessageModel. Every path ends in Send(MessageMOD), which checks each
 * number and then hands the model to a MessageBaseBLL subclass. Async calls pack the model, the
 * callback and the caller's parameter into an AsyncSendMOD, and the worker thread reports the
 * results or the caught exception through the callback.
 */
using Gallevio.Base.Util;
using System;
using System.Collections.Generic;


namespace Gallevio.Base.Web.SMS
{
    public static class MessageHelper
    {
        /// <summary>
        /// Each call starts its own thread and returns at once, so the callback runs on that worker
        /// thread and not on the caller's thread.
        /// </summary>
        public static void AsyncSend(MessageMOD model, AsyncSendCallBack callBack, object parameter)
        {
            AsyncSendMOD asObj = new AsyncSendMOD();
            asObj.Model = model;
            asObj.CallBack = callBack;
            asObj.Parameter = parameter;
            System.Threading.Thread thd = new System.Threading.Thread(AsyncSendThread);
            thd.Start(asObj);
        }


        public static void AsyncSend(MessageMOD model, AsyncSendCallBack callBack)
        {
            AsyncSend(model, callBack, null);
        }


        public static void AsyncSend(string mobilePhoneNumber, string msg, DateTime? sendTime, AsyncSendCallBack callBack, object parameter)
        {
            MessageMOD model = GetMessageModel(mobilePhoneNumber, msg, sendTime);
            AsyncSend(model, callBack, parameter);
        }


        public static void AsyncSend(string mobilePhoneNumber, string msg, DateTime? sendTime, AsyncSendCallBack callBack)
        {
            AsyncSend(mobilePhoneNumber, msg, sendTime, callBack, null);
        }


        private class AsyncSendMOD
        {
            public MessageMOD Model { get; set; }
            public AsyncSendCallBack CallBack { get; set; }
            public object Parameter { get; set; }
        }


        /// <summary>
        /// An exception from Send, including its validation ArgumentExceptions, is caught and
        /// passed into the event args with results left null. The callback is invoked in both
        /// cases.
        /// </summary>
        private static void AsyncSendThread(Object obj)
        {
            AsyncSendMOD asObj = obj as AsyncSendMOD;
            IList<MessageResultMOD> results = null;
            Exception exp = null;


            try
            {
                results = Send(asObj.Model);
            }
            catch (Exception ex)
            {
                exp = ex;
            }


            AsyncSendCompletedEventArgs e = new AsyncSendCompletedEventArgs(exp, results, asObj.Parameter);
            asObj.CallBack(e);
        }


        public static IList<MessageResultMOD> Send(MessageMOD model)
        {
            // Validation finishes before any provider work. An empty list throws, and the first
            // number that fails ValidateHelper.IsMobile throws with that number in the message, so
            // nothing is sent when only some numbers are bad.
            if (model.MobilePhone.Count == 0) throw new ArgumentException("没有填写任何手机号！");
            for (int i = 0; i < model.MobilePhone.Count; i++)
            {
                if (!ValidateHelper.IsMobile(model.MobilePhone[i])) throw new ArgumentException(model.MobilePhone[i] + " 不是合法的手机号！");
            }


            MessageBaseBLL bllObj = new MessageHiChinaBLL();
            return bllObj.Send(model);
        }


        public static IList<MessageResultMOD> Send(string mobilePhoneNumber, string msg, DateTime? sendTime)
        {
            MessageMOD model = GetMessageModel(mobilePhoneNumber, msg, sendTime);
            return Send(model);
        }


        private static MessageMOD GetMessageModel(string mobilePhoneNumber, string msg, DateTime? sendTime)
        {
            MessageMOD model = new MessageMOD();
            model.Msg = msg;
            model.SendTime = sendTime;
            // RemoveEmptyEntries drops the blanks left by doubled or trailing commas, so "a,,b,"
            // gives two numbers. Entries are not trimmed. An empty string gives no numbers, which
            // Send then rejects.
            string[] numbers = mobilePhoneNumber.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < numbers.Length; i++)
            {
                model.MobilePhone.Add(numbers[i]);
            }
            return model;
        }
    }


    public delegate void AsyncSendCallBack(AsyncSendCompletedEventArgs e);
}
