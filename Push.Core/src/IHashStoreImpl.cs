/*
 * Operations that a HashStore forwards to its in-memory or Redis backing implementation.
 */
namespace Push.Core
{
	public interface IHashStoreImpl
	{
		int Count { get; }
		string[] Keys { get; }
		void Clear();
		(bool, T) Get<T>(string key);
		void Set<T>(string key, T value);
		void Add<T>(string key, T value);
		bool IfExistsRemove(string key);
	}
}
