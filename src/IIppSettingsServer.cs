/*
 * Contract exposing one boolean query, GetEnabled, for the IPP settings server.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IIppSettingsServer {
        bool GetEnabled();
    }
}
