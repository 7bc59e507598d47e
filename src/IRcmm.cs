/*
 * Entry contract that looks up ISettings by name or registers a client, returning its session.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IRcmm {
        ISettings GetSettingsServer(string name);

        IServerSession RegisterClient(string name);
    }
}
