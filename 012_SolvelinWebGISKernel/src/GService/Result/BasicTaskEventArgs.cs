/*
 * Event arguments for the outcome of a service task: a result list and/or message on success, or
 * an error message and/or the original failure arguments on failure.
 */
using System;
using ESRI.ArcGIS.Client.Tasks;

namespace Solvelin.WebGIS.Kernel.GService.Result
{
    public class BasicTaskEventArgs : EventArgs
    {
        public string Message { get; set; }
        /// <summary>
        /// Resolves to the TaskResult list of input and output units declared in this namespace,
        /// which takes precedence over any same-named type in an imported namespace.
        /// </summary>
        public TaskResult TaskResult { get; set; }

        /// <summary>
        /// Both one-argument constructors chain to the two-argument one, leaving the other property
        /// null.
        /// </summary>
        public BasicTaskEventArgs(string Message) : this(null, Message) { }
        public BasicTaskEventArgs(TaskResult TaskResult) : this(TaskResult, null) { }
        public BasicTaskEventArgs(TaskResult TaskResult, string Message)
        {
            this.TaskResult = TaskResult;
            this.Message = Message;
        }
    }

    /// <summary>
    /// 外部服務任務失敗事件引數
    /// </summary>
    public class BasicTaskFailedEventArgs : EventArgs
    {
        /// <summary>
        /// 錯誤訊息
        /// </summary>
        public string ErrMessage { get; set; }
        /// <summary>
        /// 物件原始回應
        /// </summary>
        public TaskFailedEventArgs TaskFailedEventArgs { get; set; }

        /// <summary>
        /// 外部服務任務失敗事件引數
        /// </summary>
        /// <param name="ErrMessage">失敗主要訊息</param>
        /// <param name="OrigArgs">原始事件引數</param>
        public BasicTaskFailedEventArgs(string ErrMessage, TaskFailedEventArgs OrigArgs)
        {
            this.ErrMessage = ErrMessage;
            this.TaskFailedEventArgs = OrigArgs;
        }
        /// <summary>
        /// 外部服務任務失敗事件引數
        /// </summary>
        /// <param name="ErrMessage">失敗主要訊息</param>
        public BasicTaskFailedEventArgs(string ErrMessage)
        {
            // The one-argument constructors leave the other property null, so a handler may
            // receive either only a message or only the original arguments.
            this.ErrMessage = ErrMessage;
        }
        /// <summary>
        /// 外部服務任務失敗事件引數
        /// </summary>
        /// <param name="OrigArgs">原始事件引數</param>
        public BasicTaskFailedEventArgs(TaskFailedEventArgs OrigArgs)
        {
            this.TaskFailedEventArgs = OrigArgs;
        }
    }
}
