/*
 * Contract with a single query returning the on-line channel count as an int.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IInputChannelStatusServer {
        int GetNumberOfChannelOnLine();
    }
}
