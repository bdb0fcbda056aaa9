/*
 * Sends log messages to a remote log service without blocking the caller. LogMessage wraps one
 * text in a single-item list, and LogMessages gets a channel from ClientFactory, tags the batch
 * with the machine and user name, and starts an asynchronous Execute call. That call completes on
 * the WPF dispatcher. GetExceptionMessages turns an exception chain into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Solvelin.LogManager.Net;
using Solvelin.LogManager.WebIO;

namespace Solvelin.LogManager
{
    public class LogManager
    {
        public void LogMessage(string cMessage, bool cErrMessage)
        {
            List<Message> Messages = new List<Message>
            {
                new Message(cMessage, cErrMessage ? MessageType.Error : MessageType.Message)
            };
            LogMessages(Messages);
        }

        public void LogMessages(IEnumerable<Message> cMessages)
        {
            IWebLogManager Client = ClientFactory.CreateClient();
            // A null client means no log URL is set, so the messages are dropped and nothing is
            // reported.
            if( Client == null )
            {
                return;
            }

            // Example: machine PC01 and user svc give "[PC01] svc".
            string UserAlias = $"[{Environment.MachineName}] {Environment.UserName}";
            LogInputArgs Args = new LogInputArgs(UserAlias);
            Args.Messages = cMessages.ToList();

            try
            {
                Client.BeginExecute(Args, (AsyncCallback)((IAsyncResult result) =>
                {
                    // EndExecute runs on the UI thread through the application dispatcher, so a
                    // running WPF Application is needed when the call finishes.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            string Result = Client.EndExecute(result).ToString();
                        }
                        catch (Exception ex)
                        {
                            string ExMessage = ex.Message;
                        }
                    }));
                }), null);
            }
            catch (Exception ex)
            {
                string Message = ex.Message;
            }
        }

        public static string GetExceptionMessages(Exception ex)
        {
            StringBuilder SB = new StringBuilder();
            GetExceptionMessages(ex, SB);
            return SB.ToString();
        }

        /// <summary>
        /// Appends the message of ex and then, by recursion, that of each inner exception, one per
        /// line, outermost first.
        /// </summary>
        public static void GetExceptionMessages(Exception ex, StringBuilder TargetSB)
        {
            TargetSB.AppendLine(ex.Message);
            if (ex.InnerException != null)
            {
                GetExceptionMessages(ex.InnerException, TargetSB);
            }
        }

    }
}
