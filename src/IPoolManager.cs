/// <summary>
/// A pool on Main Manager that creates its objects once, when the game starts.
/// </summary>
public interface IPoolManager
{
	void InitializePool();
}
