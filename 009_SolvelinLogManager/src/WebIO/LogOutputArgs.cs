/*
 * Empty data contract that the log service's Execute operation returns.
 */
using System.Runtime.Serialization;

namespace Solvelin.LogManager.WebIO
{
    [DataContract]
    public class LogOutputArgs
    {
    }
}
