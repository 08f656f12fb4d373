/*
 * Connects the game's in-app purchases to the PlayHaven manager on the same object. At startup it
 * hides the discount bundle object, registers for PlayHaven's purchase-presented event and fills a
 * shared table of discount product IDs with coin amounts. When PlayHaven presents a purchase, its
 * order ID and store are recorded and the product is passed to StoreManager. The result is then
 * reported through setProduct, setReceipt and setResolutionAndTrackIAP, called in that order,
 * which all fill one shared Purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayHaven;

public class LORNETIAPlayhaven : MonoBehaviour {
	public PlayHavenManager playHaven;
	public PlayHaven.Purchase purchase;
	public PurchaseResolution resolution;
	public string recordedOrderId;
	public string recordedStore;
	
	GameObject discountObj;
	
	public int coinCount;
	public string productID;
	
	/// <summary>
	/// Pairs a discount product ID with the number of coins that pack carries.
	/// </summary>
	public class DiscountPack {
		public string _ProductID;
		public int _Coins;
		
		public DiscountPack(string ID, int Coints) {
			_ProductID = ID;
			_Coins = Coints;
		}
	}
	//all IAP products that are available for the discount pacage
	public static List<DiscountPack> DiscountList = new List<DiscountPack>();
	
	void Start() {
		print ("LORNETIA playhaven Start()... ");
		discountObj = GameObject.Find("DiscountBundle");
		discountObj.active = false;
	
	    playHaven = gameObject.GetComponent<PlayHavenManager>();
	    if(playHaven == null) {
			print ("error   no PH MGR ");
		} else {
			print (" got PH MGR ");
		    playHaven.OptOutStatus = false;
			playHaven.OpenNotification();
			playHaven.OnPurchasePresented += OnPurchasePresented;
		}
		
		// DiscountList is static and shared by every instance, so this guard stops a second Start
		// from adding duplicate entries.
		if ( DiscountList.Count == 0) {
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag2_D1", 11025));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag2_D2", 11025));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag3_D1", 25200));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag3_D2", 25200));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag4_D1", 45000));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag4_D2", 45000));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag5_D1", 80000));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag5_D2", 80000));
			
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag6_D1", 165000));
			DiscountList.Add(new DiscountPack("com.brimevex.TMNTRR.bag6_D2", 165000));
		}
	}
	
	/// <summary>
	/// This creates the Purchase that setReceipt and setResolutionAndTrackIAP write into, so it
	/// must be called before either of them.
	/// </summary>
	public void setProduct(string product_id) {
		purchase = new PlayHaven.Purchase();
		purchase.productIdentifier = product_id;
	}
	
	  public void setReceipt(string r) {
	    purchase.receipt = r;
	  }  

	  public void setResolutionAndTrackIAP(string res) {
		if(playHaven == null) { return; }
	
	    print ("  YYYY   setResolution and Track - res is " +res);
	    // Unmatched strings, including null, fall to the default case and are tracked as errors;
	    // for example "Pending" gives PurchaseResolution.Error.
	    switch(res) {
	      case "Success":
	        resolution = PurchaseResolution.Success;
	        break;
	      case "Canceled":
	        resolution = PurchaseResolution.UserCancelled;
	        break;
	      case "Failed":
	        resolution = PurchaseResolution.Error;
	        break;
	      default:
	        resolution = PurchaseResolution.Error;
	        break;
	    }
	    purchase.quantity = 1;
	    // The order ID and store come from OnPurchasePresented and are cleared after one use, so a
	    // later purchase does not report stale values.
	    if(recordedOrderId != null) {
	      purchase.orderId = recordedOrderId;
	    }
	    recordedOrderId = null;
	    if(recordedStore != null) {
	      purchase.store = recordedStore;
	    }
	    recordedStore = null;
	    playHaven.ProductPurchaseTrackingRequest(purchase, resolution);
	  }
	    
	  /// <summary>
	  /// Stores the order ID and store that PlayHaven supplies, for the next tracking call to
	  /// attach.
	  /// </summary>
	  void OnPurchasePresented(int requestId, PlayHaven.Purchase purchase) {
		if(playHaven == null) { return; }

	    recordedOrderId = purchase.orderId;
	    recordedStore = purchase.store;
	    // StoreManager is a plain singleton, not a component of this object, so it is called
	    // directly rather than sent a message.
	    StoreManager.Instance().makeLORNETIAPlayHavenPurchasePurchase(purchase.productIdentifier);
	  }	  
	  
	    /// <summary>
	    /// With no PlayHaven manager this returns false, even for an ID in the list.
	    /// </summary>
	    public bool IsDiscountProduct(string productID) {
			if(playHaven == null) { return false;}
			
	        foreach( DiscountPack discount in DiscountList)
	        {
	            if ( discount._ProductID == productID)
	               return true;
	        }
	        return false;
 	    }
 	    
 	    /// <summary>
 	    /// Uses the same scan as IsDiscountProduct but returns the pack's coins; the third listed
 	    /// ID gives 25200, and an unknown ID gives 0.
 	    /// </summary>
 	    private int DetermineCoins(string productID) {
			if(playHaven == null) { return 0; }
			
	        foreach( DiscountPack discount in DiscountList)
	        {
	            if ( discount._ProductID == productID)
	               return discount._Coins;
	        }
	        return 0;
 	    }	 	    
}
