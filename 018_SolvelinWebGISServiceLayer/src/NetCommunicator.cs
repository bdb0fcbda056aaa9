/*
 * Delegate types for communicator string results and for parsed XML reply handlers.
 */
using System.Xml.Linq;

namespace Solvelin.WebGIS.ServiceLayer
{
    public delegate void NetCommunicatorEventHandler(NetComunicator sender, string e);

    public delegate void XMLOutputHandler(XDocument XDoc);
}
