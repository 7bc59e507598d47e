// Stand-in for the maker's IPC layer (Ixvera.Proglibs.Ipc2): the proxy and stub members that it and RCMMI call.
namespace Ixvera.Proglibs.Ipc2
{
	public interface IProxy
	{
		int StubId { get; }
		void ReleaseReferences();
		void IncreaseReferenceCount();
	}

	public interface IStub
	{
		int Id { get; }
		object Key { get; }
		ByteStream Receive(ByteStream data, ConnectionHandler ch);
		void IncreaseReferenceCount();
		int DecreaseReferenceCount(int amount);
	}
}
