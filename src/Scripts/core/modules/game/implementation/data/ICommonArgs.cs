/*
 * A bag of arguments in which values are added and later popped by string key.
 */
namespace Alsanor.Hex4
{
	public interface ICommonArgs
	{
		void AddArg(string key, object value);
		object PopArg(string key);
	}
}
