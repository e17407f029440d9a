/*
 * Holds two climber continue prices and two lists of post-game packages loaded from JSON. Update
 * passes each current price as GetInt's fallback value. It then rebuilds the regular and discount
 * package lists from "postGamePackages" and "postGamePackagesDiscount". The getters read a package
 * by index and pull an index past the end back to the last package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class BoostsConfig : IBoostsConfig, IUpdateable {
		private const string KEY_CLIMBER_CONTINUE_PRICE = "climberContinuePrice";
		private const string KEY_DISCOUNT_CLIMBER_CONTINUE_PRICE = "discountClimberContinuePrice";


		private IList<PostGamePackage> _packages = new List<PostGamePackage> ();
		private IList<PostGamePackage> _discountPackages = new List<PostGamePackage> ();

		public BoostsConfig (){
			climberContinuePrice = 10;
			climberDiscountContinuePrice = 4;
		}

		public int climberContinuePrice{
			get;
			private set;
		}

		public int climberDiscountContinuePrice{
			get;
			private set;
		}


		public void Update (JSONNode data)
		{
			climberContinuePrice = data.GetInt (KEY_CLIMBER_CONTINUE_PRICE, climberContinuePrice);
			climberDiscountContinuePrice = data.GetInt (KEY_DISCOUNT_CLIMBER_CONTINUE_PRICE, climberDiscountContinuePrice);
			InitPostGamePackages (data.GetCollection ("postGamePackages"));
			InitDiscountPostGamePackages (data.GetCollection ("postGamePackagesDiscount"));

		}

		private void InitDiscountPostGamePackages (IList<JSONNode> list)
		{
			// Clearing before filling leaves the list holding only the entries from the latest
			// Update.
			_discountPackages.Clear ();

			foreach (JSONNode node in list) {
				var package = new PostGamePackage ();
				package.Update (node);
				_discountPackages.Add (package);
			}
		}

		private void InitPostGamePackages (IList<JSONNode> list)
		{
			_packages.Clear ();

			foreach (JSONNode node in list) {
				var package = new PostGamePackage ();
				package.Update (node);
				_packages.Add (package);
			}
		}

		public PostGamePackage GetDiscountPackage (int index)
		{
			// Only indexes past the end are clamped. For example, with three packages, index 7
			// becomes 2 and returns the last package.
			index = Math.Min (index, _discountPackages.Count - 1);
			return _discountPackages [index];
		}

		public PostGamePackage GetPackage (int index)
		{
			index = Math.Min (index, _packages.Count - 1);
			return _packages [index];
		}
	}
}
