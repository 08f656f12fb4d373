/*
 * Registers each instance with AccountManager in Awake and unregisters it on destroy;
 * OnCurrencyUpdate is an empty virtual hook.
 */
using System;
using UnityEngine;

[Serializable]
public class CurrencyDisplay : MonoBehaviour {
	
	public UILabel label;

	public virtual void Awake() {
		AccountManager.Instance().RegisterCurrencyDisplay(this);
	}
	
	public virtual void Start() {
	}
	
	public virtual void OnCurrencyUpdate() {
	}
	
	public virtual void OnDestroy() {
		AccountManager.Instance().UnRegisterCurrencyDisplay(this);
	}
}
