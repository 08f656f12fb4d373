using System;
using UnityEngine;

/// <summary>
/// The garage screen, where the vehicle's upgrades are bought. currentVehicle is the vehicle
/// shown; the store filters its items by it in place of a character. The store is opened here
/// and reports back with StoreOpened and StoreClosed.
/// </summary>
[Serializable]
public class GarageSelectUI : MonoBehaviour
{
	[NonSerialized]
	private static GarageSelectUI instance;

	public static GarageSelectUI Instance
	{
		get { return instance; }
	}

	public SOLRALIOUpgradeStoreCharacterMask currentVehicle = SOLRALIOUpgradeStoreCharacterMask.ShellRaiser;

	public StoreUI storeUI;

	/// <summary>
	/// The garage's own buttons, hidden while the store covers the screen.
	/// </summary>
	public GameObject[] controls = new GameObject[0];

	public UILabel coinCountLabel;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public virtual void Start()
	{
		UpdateCoinCount();
	}

	public virtual void ShowControls(bool show)
	{
		for (int i = 0; i < controls.Length; i++)
		{
			if (controls[i] != null && controls[i].activeSelf != show)
			{
				NGUITools.SetActive(controls[i], show);
			}
		}
	}

	/// <summary>
	/// The store button's handler (NGUI sends it by name): moves the camera to the garage store and
	/// opens the store on the vehicle's items.
	/// </summary>
	public virtual void StoreClicked()
	{
		if (storeUI == null)
		{
			return;
		}
		if (CameraMovement.Instance != null && CameraMovement.Instance.Destination != 8)
		{
			CameraMovement.Instance.MoveToNewPosition(8);
		}
		ShowControls(false);
		NGUITools.SetActive(storeUI.gameObject, true);
		storeUI.Setup(true);
	}

	/// <summary>
	/// The store calls this when its list is rebuilt and when it closes, so the balance shown
	/// here follows what was bought.
	/// </summary>
	public virtual void StoreOpened()
	{
		UpdateCoinCount();
	}

	public virtual void StoreClosed()
	{
		ShowControls(true);
		UpdateCoinCount();
	}

	public virtual void UpdateCoinCount()
	{
		if (coinCountLabel != null && AccountManager.Instance() != null)
		{
			coinCountLabel.text = AccountManager.Instance().Coins.ToString();
		}
	}
}
