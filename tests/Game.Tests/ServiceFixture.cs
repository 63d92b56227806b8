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

	public static void Step(int frames = 1) => EngineHost.Advance(frames / 30f);

	// A new object with the component, its serialized fields filled: name, value, name, value...
	public static T Add<T>(string name, params object[] fields) where T : Component => Set(new GameObject(name).AddComponent<T>(), fields);

	public static T Set<T>(T target, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2)
		{
			EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
		}
		return target;
	}

	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent == null ? null : parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

	// Buys a gems offer through the store, paid or not as the store is set.
	public static void Buy()
	{
		ZalviZo.IAPOffers.Instance.PurchaseItem(JsonConvert.DeserializeObject<PotionPopOfferType>("{ProductId:'gems', OfferText:'Gems', CurrencyAmountConclusion:{DefaultValue:50}}"));
		Step(2);
	}

	public static void KillSwitch(bool helpshift) => KillSwitchManager.Instance.HandleModelLoaded(JsonConvert.DeserializeObject<KillSwitchModel>("{m_data:{HELPSHIFT_ENABLED:" + helpshift.ToString().ToLower() + "}}"));
}
