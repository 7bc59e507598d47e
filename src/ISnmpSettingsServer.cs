/*
 * SNMP settings contract: enable flags, a read/write job info persistence time, the alert list,
 * and a channel status server obtained by passing a client callback.
 */
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface ISnmpSettingsServer {
        IInputChannelStatusServer GetInputChannelStatusServer(IInputChannelStatusClient client);

        bool GetEnabled();

        bool GetJobMibEnabled();

        void SetJobInfoPersistenceTime(int jobPersistenceTime);

        int GetJobInfoPersistenceTime();

        List<AlertErrorInformation> GetSnmpAlertErrorInfoList();
    }
}
