/*
 * A score total plus amountBySkill; AddScore and GetFieldScore both take a board field index.
 */
namespace Alsanor.Hex4
{
	public interface IScore
	{
		int amount { get; set; }
		int amountBySkill { get; set; }
		void Reset();
		void AddScore(int amount, int fieldIndex);
		void SetMultiplier(float multiplier);
		int GetFieldScore(int fieldIndex);
	}
}
