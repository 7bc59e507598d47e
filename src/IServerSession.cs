/*
 * Per-client session contract handing out the WSD print, IPP, Uniflow and SNMP settings servers;
 * UnregisterClient ends the registration.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IServerSession {
        void UnregisterClient();

        IWsdPrintSettingsServer GetWsdPrintSettingsServer();

        IIppSettingsServer GetIppSettingsServer();

        IUniflowSettingsServer GetUniflowSettingsServer();

        ISnmpSettingsServer GetSnmpSettingsServer();
    }
}
