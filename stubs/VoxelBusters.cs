// Stand-in for Voxel Busters' Native Plugins (VoxelBusters.NativePlugins): game services and billing, with no
// store or server behind them. Game services are available unless a test says otherwise; sign-in and sign-out
// succeed; the best score per leaderboard and each achievement's progress are kept. The store answers unpaid:
// a purchase ends in a FAILED transaction, and only products that a test's own call put in Billing.purchased
// count as bought or are restored.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }
	public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }
	public enum eBillingTransactionVerificationState { NOT_CHECKED, SUCCESS, FAILED }

	public static class NPBinding
	{
		public static GameServices GameServices = new GameServices();
		public static Billing Billing = new Billing();
	}

	public static class NPSettings
	{
		public class BillingSettings
		{
			public BillingProduct[] Products;
		}

		// Set by the scene, as the plugin's settings asset does.
		public static BillingSettings Billing = new BillingSettings();
	}

	public class LocalUser
	{
		public bool IsAuthenticated;

		public void Authenticate(Action<bool, string> onCompletion)
		{
			IsAuthenticated = true;
			onCompletion(true, null);
		}

		public void SignOut(Action<bool, string> onCompletion)
		{
			IsAuthenticated = false;
			onCompletion(true, null);
		}
	}

	public class GameServices
	{
		public bool available = true;
		public LocalUser LocalUser = new LocalUser();
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		public readonly Dictionary<string, int> steps = new Dictionary<string, int>();

		public bool IsAvailable() => available;

		public void ReportScoreWithGlobalID(string leaderboardId, long score, Action<bool, string> onCompletion)
		{
			if (!LocalUser.IsAuthenticated)
			{
				onCompletion(false, "not signed in");
				return;
			}
			if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score;
			onCompletion(true, null);
		}

		public int GetNoOfStepsForCompletingAchievement(string achievementId) => steps.TryGetValue(achievementId, out int n) ? n : 1;

		public void ReportProgressWithGlobalID(string achievementId, double percent, Action<bool, string> onCompletion)
		{
			if (!LocalUser.IsAuthenticated)
			{
				onCompletion(false, "not signed in");
				return;
			}
			progress[achievementId] = percent;
			onCompletion(true, null);
		}

		public void ShowAchievementsUI(Action<string> onCompletion)
		{
			Debug.Log("[Achievements] " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
			onCompletion(null);
		}

		public void ShowLeaderboardUIWithGlobalID(string leaderboardId, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
		{
			Debug.Log("[Leaderboard] " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out long best) ? best.ToString() : "no score"));
			onCompletion(null);
		}
	}

	public class BillingProduct
	{
		public string ProductIdentifier;
		public override string ToString() => "BillingProduct " + ProductIdentifier;
	}

	public class BillingTransaction
	{
		static int count;
		public string ProductIdentifier, TransactionIdentifier = "transaction_" + ++count;
		public eBillingTransactionState TransactionState;
		public eBillingTransactionVerificationState VerificationState;

		public void OnCustomVerificationFinished(eBillingTransactionVerificationState state)
		{
			VerificationState = state;
			Billing.Finish(this);
		}

		public override string ToString() => TransactionIdentifier + " " + ProductIdentifier + " " + TransactionState;
	}

	public class Billing
	{
		public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
		public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
		public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

		// Product ids bought: only a test's own call adds to it.
		public readonly List<string> purchased = new List<string>();

		public bool IsAvailable() => true;

		public void RequestForBillingProducts(BillingProduct[] products) => DidFinishRequestForBillingProductsEvent?.Invoke(products, null);

		public bool IsProductPurchased(BillingProduct product) => purchased.Contains(product.ProductIdentifier);

		public void BuyProduct(BillingProduct product) =>
			Finish(new BillingTransaction { ProductIdentifier = product.ProductIdentifier, TransactionState = eBillingTransactionState.FAILED });

		public void RestorePurchases() => DidFinishRestoringPurchasesEvent?.Invoke(purchased.Select(id =>
			new BillingTransaction { ProductIdentifier = id, TransactionState = eBillingTransactionState.RESTORED }).ToArray(), null);

		internal static void Finish(BillingTransaction transaction) => DidFinishProductPurchaseEvent?.Invoke(transaction);
	}
}

// Named by the game's scripts' using lines and not called: a namespace needs a type to exist in a library.
namespace VoxelBusters.NativePlugins.Internal { class Unused { } }

namespace VoxelBusters.Utility { class Unused { } }
