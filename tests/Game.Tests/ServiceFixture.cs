using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// The services' worlds: the boot scene's managers and the services' objects as a scene holds them.
public static class ServiceFixture
{
	public static void Boot(Dictionary<string, object> config = null)
	{
		global::Boot.Build();
		if (config != null)
		{
			AppConfiguration.Instance.SetConfiguration(config);
		}
	}

	// A new object with the component, its serialized fields filled: name, value, name, value...
	public static T Add<T>(string name, params object[] fields) where T : Component => GameTest.Set(new GameObject(name).AddComponent<T>(), fields);

	// An inactive object, as a prefab or a part hidden until shown is.
	public static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = Popups.Child(parent, name);
		go.SetActive(false);
		return go;
	}

	// Buys a gems offer through the store, paid or not as the store is set.
	public static void Buy()
	{
		ZalviZo.IAPOffers.Instance.PurchaseItem(JsonConvert.DeserializeObject<PotionPopOfferType>("{ProductId:'gems', OfferText:'Gems', CurrencyAmountConclusion:{DefaultValue:50}}"));
		GameTest.Step(2);
	}

	public static void KillSwitch(bool helpshift) => KillSwitchManager.Instance.HandleModelLoaded(JsonConvert.DeserializeObject<KillSwitchModel>("{m_data:{HELPSHIFT_ENABLED:" + helpshift.ToString().ToLower() + "}}"));
}
