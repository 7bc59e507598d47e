/*
 * Holds one InterfaceBroker, exposed as Rcmmi, created in the constructor.
 */
namespace Ixvera.IFace.Rcmmi
{
	public class InterfaceBrokers : IInterfaceBrokers
	{
		public InterfaceBrokers()
		{
			Rcmmi = new InterfaceBroker();
		}
		public InterfaceBroker Rcmmi { get; }
	}
}
