/*
 * Loads the server list after login and keeps each server's token current. Initialize asks
 * DefaultNC for the configuration, and GetConfigCompleted turns the JSON reply into MapServerDef
 * instances, subscribes to each one's TokenExpired and raises InitializationCompleted whether or
 * not loading succeeded. When a server's timer fires, its SecToken is sent for refresh, and the
 * reply replaces that server's Token and SecToken before TokenUpdated is raised.
 * GetMapServiceToken maps a service URL to the token of the server whose folder contains it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.Kernel;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WPFTools.Net;
using Solvelin.WebGIS.MapServerManagement.Net;
using Solvelin.WebGIS.MapServer.WebIO;
using Newtonsoft;
using Newtonsoft.Json;

namespace Solvelin.WebGIS.MapServer
{
    public class MapServerManager : NetVM, IMapServerManager
    {
        /// <summary>
        /// Replaced wholesale on every configuration reply; later refresh replies are matched
        /// against whatever list is current.
        /// </summary>
        private IList<MapServerDef> Servers;
        private DefaultNC NC { get; set;}

        public event EventHandler InitializationCompleted;
        public event EventHandler<MapServerManagerTokenEventArgs> TokenUpdated;
      
        public MapServerManager()
        {
            this.NC = new DefaultNC();
            this.Servers = new List<MapServerDef>(); 
        }

       public void Initialize(string cLoginToken)
       {
           this.NC.GetConfig(cLoginToken, this.GetConfigCompleted);
       }
     
       private void GetConfigCompleted(WebMapServerOutputArgs pData )
       {
           // Cleared before the reply is checked, so an error or an empty reply leaves no servers
           // and every token lookup fails.
           this.Servers = new List<MapServerDef>(); 
           if (String.IsNullOrWhiteSpace(pData.ErrMessage) &&  !String.IsNullOrWhiteSpace(pData.Data) )
           {
               // Json.NET builds each item through MapServerDef's constructor by matching JSON
               // property names to its parameters, so each server's expiry timer starts here.
               var lServers = JsonConvert.DeserializeObject<List<MapServerDef>>(pData.Data);
               foreach (var x in lServers)
               {
                   x.TokenExpired += this.MapServerDef_TokenExpired;
                   Servers.Add(x); 
               }
           }
        
           if (this.InitializationCompleted != null) this.InitializationCompleted (this, new EventArgs());
       }

       private void ResolveTokens(List<MapServerDef> cSource)
       {
          
           foreach (var x in cSource)
           {
               x.TokenExpired += this.MapServerDef_TokenExpired;
               Servers.Add(x);
           }
       }

        private void MapServerDef_TokenExpired(object sender, EventArgs e)
        {
            MapServerDef lServer = (MapServerDef)sender;
            // A server without a SecToken is never refreshed, yet its timer keeps ticking.
            if (!String.IsNullOrWhiteSpace(lServer.SecToken))
            {
                this.NC.RefreshToken(lServer.ServerId, lServer.SecToken, RefreshTokenCompleted);
            }
        }

        private void RefreshTokenCompleted(WebMapServerOutputArgs pData)
        {
            // Error results carry only ErrMessage, so Data is null there and the reply is ignored.
            if (pData.Data != null)
            {
                var lResult = new { ServerId = 0, Token = "", SecToken = "" };
                lResult = JsonConvert.DeserializeAnonymousType(pData.Data, lResult);
                // The ServerId comes from the reply itself, and an id no longer in the list is
                // dropped silently.
                var t = Servers.FirstOrDefault(x => x.ServerId == lResult.ServerId);
                if (t != null)
                {
                    t.Token = lResult.Token;
                    t.SecToken = lResult.SecToken;
                    if (this.TokenUpdated != null) this.TokenUpdated(this, new MapServerManagerTokenEventArgs(lResult.ServerId, lResult.Token));
                }
            }
        }




      

        public void GetMapServiceToken(string MapServiceUrl, out string Token, out int ServerID )
        {
            ServerID = -1;
            Token = null;
            if (!String.IsNullOrWhiteSpace(MapServiceUrl))
            {
                // The length filter keeps Substring from throwing. Only the first server whose Url
                // prefixes the service URL is examined, even if a later one would have a matching
                // folder.
                var t = Servers.Where(x => x.Url.Length <= MapServiceUrl.Length).FirstOrDefault(x => x.Url.Equals(MapServiceUrl.Substring(0, x.Url.Length), StringComparison.InvariantCultureIgnoreCase));
                if (t != null)
                {

                    string lUrl;
                    foreach (var p in t.Folders)
                    {
                        lUrl = new Uri(new Uri(t.Url), p.Url).AbsoluteUri;
                        // When no folder matches, the outputs keep -1 and null, even though the
                        // server itself matched.
                        if (lUrl.Length <= MapServiceUrl.Length && lUrl.Equals(MapServiceUrl.Substring(0, lUrl.Length), StringComparison.InvariantCultureIgnoreCase))
                        {
                            ServerID = t.ServerId;
                            Token = t.Token;
                        }
                    }
                }
            }
        }


       
    }



}
