/*
 * Settings contract that reads and writes SettingItem lists by key and reports PossibleValues for
 * a key.
 */
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface ISettings {
        List<SettingItem> GetSetting(List<string> keys);

        void SetSetting(List<SettingItem> items);

        PossibleValues GetPossibleValues(string key);
    }
}
