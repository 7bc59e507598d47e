/*
 * Supplies the InterfaceBroker Rcmmi that Encode and Decode marshallers receive as brokers.
 */
using Ixvera.Proglibs.Dus;


namespace Ixvera.IFace.Rcmmi {
    public interface IInterfaceBrokers {
        InterfaceBroker Rcmmi { get; }

    }
}
