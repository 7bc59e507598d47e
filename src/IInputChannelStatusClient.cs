/*
 * Callback contract with one notification carrying an int, dispatched by
 * InputChannelStatusClientStub.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IInputChannelStatusClient {
        void NumberOfChannelOnLineChanged(int nbOnLine);
    }
}
