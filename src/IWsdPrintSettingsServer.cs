/*
 * Read-only contract of WSD print values: an enable flag, metadata version, instance id, and
 * several address or URL strings.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IWsdPrintSettingsServer {
        bool GetEnabled();

        int GetMetaDataVersion();

        string GetEndPointReferenceAddress();

        string GetXAddress();

        string GetPresentationUrl();

        string GetManufacturerUrl();

        string GetDeviceIdCmdSet();

        int GetWsdInstanceId();
    }
}
