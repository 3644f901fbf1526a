using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Threading;
using Gallevio.Base.Web.SMS;

namespace Gallevio.Base.Web.Example
{
    /// <summary>
    /// Calls a web service through WebServiceHelper and sends text messages through MessageHelper,
    /// against the services named in App.config.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string url = ConfigurationManager.AppSettings["DemoServiceUrl"];

            // A method by URL, class and method name; the out parameter comes back in the model.
            WebServiceMOD model = new WebServiceMOD();
            model.Url = url;
            model.ClassName = "DemoService";
            model.FuncName = "Divide";
            model.Parameters.Add(17);
            model.Parameters.Add(5);
            model.Parameters.Add(0);
            object quotient = WebServiceHelper.Excute(model);
            Console.WriteLine("Divide(17, 5) = {0}, remainder {1}", quotient, model.Parameters[2]);

            // The short form, with the parameters listed.
            Console.WriteLine("Divide(100, 7) = {0}", WebServiceHelper.Excute(url, "DemoService", "Divide", 100, 7, 0));

            // A call that carries a security header.
            model = new WebServiceMOD();
            model.Url = url;
            model.ClassName = "DemoService";
            model.FuncName = "WhoAmI";
            model.SHeader = new SecuritySoapHeaderMOD();
            model.SHeader.UserName = "demo";
            model.SHeader.Password = "secret";
            model.SHeader.Data = "hello";
            object caller = WebServiceHelper.Excute(model);
            foreach (PropertyInfo p in caller.GetType().GetProperties())
            {
                Console.WriteLine("WhoAmI: {0} = {1}", p.Name, p.GetValue(caller, null));
            }

            // Text messages: now, and at a set time.
            Print("Send now", MessageHelper.Send("13800000000,13912345678", "Hello from the Gallevio example", null));
            Print("Send at 2030-01-02 08:00", MessageHelper.Send("13800000000", "Good morning", new DateTime(2030, 1, 2, 8, 0, 0)));

            // Sent in the background; the results and our parameter come back through the callback.
            ManualResetEvent done = new ManualResetEvent(false);
            MessageHelper.AsyncSend("15800000000", "Hello in the background", null, delegate (AsyncSendCompletedEventArgs e)
            {
                if (e.Error != null) Console.WriteLine("AsyncSend ({0}) failed: {1}", e.UserState, e.Error.Message);
                else Print("AsyncSend (" + e.UserState + ")", e.Results);
                done.Set();
            }, "order 42");
            done.WaitOne();

            // Every number is checked before anything is sent.
            try
            {
                MessageHelper.Send("13800000000,12345", "Never sent", null);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine("Send refused: {0}", ex.Message);
            }
        }

        static void Print(string title, IList<MessageResultMOD> results)
        {
            foreach (MessageResultMOD r in results)
            {
                Console.WriteLine("{0}: {1} {2} ({3})", title, r.MobilePhone, r.IsSuccess ? "accepted" : "refused", r.Message);
            }
        }
    }
}
