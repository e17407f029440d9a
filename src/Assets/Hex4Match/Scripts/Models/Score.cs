/*
 * Keeps a running score, with each addition scaled by a multiplier and also summed per field
 * index. PostReset restores the initial totals and multiplier, while Reset only clears the
 * per-field sums.
 */
namespace Alsanor.Hex4
{
	public class Score : IScore
	{
		public Score() 
		{
		}

        [PostConstruct]
        public void PostReset()
        {
			this._amount = 0;
            this._amountBySkill = 0;
			this._multiplier = 1.0f;
			this.fieldScores.Clear();
        }

		public int amount
        {
            get
			{
                return this._amount;
			}
            set
			{
				this._amount = value;
			}
        }
        public int amountBySkill
		{
			get
			{
				return this._amountBySkill;
			}
			set
			{
				this._amountBySkill = value;
			}
		}

		public void Reset()
		{
			this.fieldScores.Clear();
		}

		/// <summary>
		/// The multiplier is applied and then truncated toward zero: amount 10 at 1.5 adds 15. The
		/// per-field list grows with zeros up to fieldIndex, so index 3 on an empty list adds four
		/// entries. amountBySkill is not changed here.
		/// </summary>
		public void AddScore(int amount, int fieldIndex)
		{
			var realAmount = (int)((float)amount * this._multiplier);
			this._amount += realAmount;
			for(int i = this.fieldScores.Count; i <= fieldIndex; ++i)
			{
				this.fieldScores.Add(0);
			}
			this.fieldScores[fieldIndex] += realAmount;        
        }

		public void SetMultiplier(float multiplier)
		{
            this._multiplier = multiplier;
        }

		public int GetFieldScore(int fieldIndex)
		{
			// Indices past the list give 0 instead of throwing.
			return fieldIndex >= this.fieldScores.Count ? 0 : this.fieldScores[fieldIndex];
		}

        private int _amount;
		private int _amountBySkill;
		private float _multiplier = 1.0f;
		private System.Collections.Generic.List<int> fieldScores = new System.Collections.Generic.List<int>();
	}
}
