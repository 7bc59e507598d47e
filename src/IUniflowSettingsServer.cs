/*
 * Contract with three queries: an enable flag, a server URL, and whether self-signed is allowed.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IUniflowSettingsServer {
        bool GetEnabled();

        string GetServerUrl();

        bool GetAllowSelfsigned();
    }
}
