/*
 * Runs in-app purchases through the native billing plugin and listens to its three completion
 * events while enabled. Buying and restoring both need the product list first. If the list is not
 * loaded yet, they request it, and the products callback picks the work back up: it buys the SKU
 * saved in _processingSku, or restores purchases when none is saved. Verified purchases and
 * restored transactions all end in GameControll.ChangeUseBanner on the same GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class BillingManager : MonoBehaviour {

	//======================================================================================
	// VARIABLES
	//======================================================================================

	BillingProduct[]				_loadedProducts;
	/// <summary>
	/// SKU waiting for the product list; null means a finished product request restores purchases
	/// instead of buying.
	/// </summary>
	string						_processingSku;

	//======================================================================================
	// METHODS
	//======================================================================================

	private void	OnEnable() {

		// Handlers exist only while enabled, so callbacks arriving while disabled go unhandled.
		Billing.DidFinishRequestForBillingProductsEvent	+= OnDidFinishProductsRequest;
		Billing.DidFinishProductPurchaseEvent 				+= OnDidFinishTransaction;
		Billing.DidFinishRestoringPurchasesEvent 			+= OnDidFinishRestoringPurchases;
	}

	private void	OnDisable() {

		Billing.DidFinishRequestForBillingProductsEvent	-= OnDidFinishProductsRequest;
		Billing.DidFinishProductPurchaseEvent 				-= OnDidFinishTransaction;
		Billing.DidFinishRestoringPurchasesEvent 			-= OnDidFinishRestoringPurchases;
	}

	private void LoadProducts() {

		if (NPBinding.Billing.IsAvailable ()) {
			
			Debug.Log("[PurchaseController] LoadProducts: c=" + NPSettings.Billing.Products.Length);

			NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);

		}  
	}

	public void RestoreCompletedTransactions () {

		if (!NPBinding.Billing.IsAvailable()) {
			return;
		}

		// With no products yet, only the load is requested; the products callback then calls back
		// here, and the restore runs.
		if (_loadedProducts == null) {

			LoadProducts();

		} else {

			NPBinding.Billing.RestorePurchases();

		}
	}

	public void MakePurchase(string sku) {

		Debug.Log("[PurchaseController] MakePurchase: " + sku);

		if (!NPBinding.Billing.IsAvailable()) {
			return;
		}

		if (_loadedProducts == null) {

			// Kept so OnDidFinishProductsRequest can retry this purchase once products arrive.
			_processingSku = sku;
			LoadProducts();

			return;
		}

		BillingProduct product = _loadedProducts[0];
		if (product == null) {
			throw new SystemException("No BillingProduct found for Purchase '" + sku + "'.");
		}

		Debug.Log("[PurchaseController] MakePurchase: " + product);

		// An already purchased product skips the store and goes straight to the banner change.
		if (!NPBinding.Billing.IsProductPurchased(product)) {

			NPBinding.Billing.BuyProduct(product);

		} else {
			GetComponent<GameControll>().ChangeUseBanner();
		}
	}

	private void OnDidFinishProductsRequest(BillingProduct[] regProducts, string error) {
		
		Debug.Log("[PurchaseController] OnDidFinishProductsRequest: succcess=" + (error == null) + "; error='" + error + "'; count=" + (regProducts == null ? 0 : regProducts.Length));

		// Check if request succeeded
		if ((error != null) || (regProducts == null)) {

			// A failed request drops the pending SKU, so the purchase is not retried and
			// _loadedProducts stays null.
			_processingSku = null;

			return;
		}

		// Show the items
		foreach(BillingProduct product in regProducts) {
			
			Debug.Log("[PurchaseController] OnDidFinishProductsRequest product: " + product);

		}

		_loadedProducts = regProducts;

		if (_processingSku == null) {

			RestoreCompletedTransactions ();

		} else {

			// _loadedProducts is set by now, so this call buys instead of loading again; the SKU
			// is cleared only afterwards.
			MakePurchase(_processingSku);

			_processingSku = null;

		}
	}

	private void OnDidFinishTransaction(BillingTransaction transaction) {
		
		Debug.Log("[PurchaseController] OnDidFinishTransaction: " + transaction);

		if (transaction != null) {

			// NOTE: It is mandatory that you call this method even if you dont require custom verification for transactions.
			if (transaction.VerificationState != eBillingTransactionVerificationState.SUCCESS) {

				// An unverified transaction is marked SUCCESS and not applied in this call; only
				// one already in SUCCESS reaches the PURCHASED check.
				transaction.OnCustomVerificationFinished(eBillingTransactionVerificationState.SUCCESS);

			} else {

				switch (transaction.TransactionState) {

				case eBillingTransactionState.PURCHASED:

					this.ApplyPurchase (transaction);

					break;

				}			
			}
		}
	}

	private void OnDidFinishRestoringPurchases(BillingTransaction[] transactions, string error) {

		Debug.Log ("[PurchaseController] OnDidFinishRestoringPurchases: count = " + (transactions == null ? 0 : transactions.Length) + "; sucess = " + (error == null) + "; " + error);

		if (error == null && transactions != null) {

			// Product identifiers already applied, so several transactions for one product apply
			// it once.
			List<string> appliedList = new List<string>();

			// Applies purchase one by one
			foreach (BillingTransaction transaction in transactions) { 

				if (!appliedList.Contains (transaction.ProductIdentifier)) {

					Debug.Log ("[PurchaseController] OnDidFinishRestoringPurchases transaction: " + transaction);

					ApplyPurchase (transaction);

					appliedList.Add (transaction.ProductIdentifier);

				}
			}
		}
	}

	private void ApplyPurchase(BillingTransaction transaction) {

		Debug.Log("[PurchaseController] ApplyPurchase: " + transaction.TransactionIdentifier);

		GetComponent<GameControll>().ChangeUseBanner();
	}
}
