/*
 * Carries a server number and its token for the TokenUpdated event of IMapServerManager; the
 * constructor stores both values without checking them.
 */
using System;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    public class MapServerManagerTokenEventArgs: System.EventArgs
    {
        public int ServerID { get; set; }
        public string Token { get; set; }

        public MapServerManagerTokenEventArgs(int ServerID, string Token)
        {
            this.ServerID = ServerID;
            this.Token = Token;
        }
    }
}
