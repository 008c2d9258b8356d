/*
 * Defines a currency-and-amount value with a validity check, and an item type holding four
 * obscured long values behind matching get/set properties.
 */
namespace NorneRex{
	using CodeStage.AntiCheat.ObscuredTypes;



	public struct CurrencyAmount{
		public eCurrency Currency;
		public float Amount;

		/// <summary>
		/// Any int is cast to eCurrency without a range check.
		/// </summary>
		public CurrencyAmount(int nCurrency, float cost){
			Currency = (eCurrency)nCurrency;
			this.Amount = cost;
		}

		public CurrencyAmount(eCurrency nCurrency, float cost){
			Currency = nCurrency;
			this.Amount = cost;
		}

		public bool IsValid {
			get {
				// Amount is truncated before the test, so 0.5 is invalid while 1.9 is valid; Empty
				// therefore never passes.
				return this.Currency != eCurrency.None && (int)Amount > 0;
			}
		}

		public static CurrencyAmount Empty {
			get {
				return new CurrencyAmount (eCurrency.None, 0f);
			}
		}
	}

	internal class CurrencyItem : ItemBase
	{
		internal ObscuredLong PrimaryValue;
		internal ObscuredLong SecondaryValue;
		internal ObscuredLong TertiaryValue;
		internal ObscuredLong QuaternaryValue;
		/// <summary>
		/// The same expression is evaluated four separate times to fill each value.
		/// </summary>
		public CurrencyItem () : base ((eItemCategory)IntArrayDecoder.hpk (0))
		{
			PrimaryValue = ScoreTracker.hsn (IntArrayDecoder.hpk (1));
			SecondaryValue = ScoreTracker.hsn (IntArrayDecoder.hpk (1));
			TertiaryValue = ScoreTracker.hsn (IntArrayDecoder.hpk (1));
			QuaternaryValue = ScoreTracker.hsn (IntArrayDecoder.hpk (1));
		}

		/// <summary>
		/// Arguments map in order: sVal to Primary, eVal to Secondary, incVal to Tertiary, maxVal
		/// to Quaternary.
		/// </summary>
		public CurrencyItem (ObscuredLong sVal, ObscuredLong eVal, ObscuredLong incVal, ObscuredLong maxVal) : base ((eItemCategory)IntArrayDecoder.hpk (0))
		{
			this.PrimaryValue = sVal;
			this.SecondaryValue = eVal;
			this.TertiaryValue = incVal;
			this.QuaternaryValue = maxVal;
		}

		public	ObscuredLong	Primary{
			get{
				return this.PrimaryValue;
			}
			set{
				this.PrimaryValue = value;
			}
		}
		public	ObscuredLong	Secondary{
			get{
				return this.SecondaryValue;
			}
			set{
				this.SecondaryValue = value;
			}
		}

		public	ObscuredLong	Tertiary{
			get{
				return this.TertiaryValue;
			}
			set{
				this.TertiaryValue = value;
			}
		}

		public	ObscuredLong	Quaternary{
			get{
				return this.QuaternaryValue;
			}
			set{
				this.QuaternaryValue = value;
			}
		}
	}
}
