/*
 * Holds one map server's address, current token, refresh token and folder list, and raises
 * TokenExpired on a timer. The constructor starts the timer, and each tick runs on a thread-pool
 * thread and posts NotifyTokenExpired to the synchronization context captured when the instance
 * was created. Subscribers therefore run on that context's thread, which for instances built by
 * MapServerManager is the WPF dispatcher thread.
 */
using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel;
using Solvelin.WebGIS.Kernel.Interfaces;


namespace Solvelin.WebGIS.MapServer
{
    public class MapServerDef
    { 
        public int ServerId { get; set; }

        public string Url { get; set; }
        public string Token { get; set; }
        public string SecToken { get; set; }
        public int Expiration { get; set; }
        public System.Threading.Timer ExpirationTimer { get; set; }
        public IList<MapServiceFolderDef> Folders { get; set; }

        internal event EventHandler TokenExpired;

        /// <summary>
        /// Captured at construction, so an instance must be created on a thread that has a
        /// synchronization context, because TimerCallback posts through it.
        /// </summary>
        private System.Threading.SynchronizationContext _Context = System.Threading.SynchronizationContext.Current;
   
        public MapServerDef(int ServerID, string Url, string Token, string SecToken, int Expiration, IList<MapServiceFolderDef> Folders)
        {
            this.ServerId = ServerID;
            this.Url = Url;
            this.Token = Token;
            this.SecToken = SecToken;
            // Expiration is in minutes and must be at least 1, since the timer below subtracts one
            // minute from it.
            this.Expiration = Expiration;
            this.Folders = Folders;
            // Fires one minute before expiry and then every Expiration-1 minutes, e.g. 30 gives the
            // first tick at 29 minutes and then every 29.
            ExpirationTimer = new System.Threading.Timer(TimerCallback, null, TimeSpan.FromMinutes(Expiration-1), TimeSpan.FromMinutes(Expiration-1));

        }

        private void TimerCallback(Object stateInfo)
        {
           // Post queues the notification rather than running it on the timer thread, so event
           // handlers never run concurrently with code on the owning thread.
           _Context.Post(this.NotifyTokenExpired, null);
        }

        private void NotifyTokenExpired(object state)
        {
            if (this.TokenExpired != null) this.TokenExpired(this, new EventArgs());
        }
    }
}
