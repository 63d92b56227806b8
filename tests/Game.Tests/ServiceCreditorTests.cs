/*
 * Exercises the server creditor. Credit messages stored on the fake Parse server for the current
 * user are fetched at boot or on refresh and shown in a Message popup. Accepting one pays the
 * amount, reports the acceptance and marks the message dismissed on the server. Credit() builds a
 * message for a user with a type, a value and optional eligibility conditions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using UnityEngine;
using Xunit;
using static ServiceFixture;

public class ServiceCreditorTests : GameTest
{
	private ParseUser m_player;

	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts with this user as the
	/// current Parse user.
	/// </summary>
	public ServiceCreditorTests()
	{
		ParseUser.CurrentUser = m_player = new ParseUser { ObjectId = "player" };
	}

	private static ParseMessage Credit(ParseUser user, string type, object value, string eligibility = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object> { { "MessageType", type }, { "MessageValue", value }, { "MessageText", "SORRY" } };
		return ParseServer.Add(new ParseMessage { User = user, Eligibility = eligibility, MessageData = data });
	}

	// The boot's server creditor with its message popup.
	private static void Creditor()
	{
		Boot();
		// Maps the message text key to the text the popup is expected to show.
		Texts("SORRY", "Sorry!");
		Step(3);
	}

	private static GameObject Shown(string child)
	{
		Message message = Object.FindObjectOfType<Message>();
		return message == null ? null : message.transform.Find(child).gameObject;
	}

	private static void Refresh()
	{
		ParseMessageManager.Instance.RefreshMessages();
		Step(3);
	}

	[Fact]
	public async Task AcceptingACreditAwardsItAndDismissesTheServerMessage()
	{
		// A credit of -50 is shown as 50 and pays 50 gems.
		Credit(m_player, "MESSAGE_GIVE_HARD_CURRENCY", -50);
		Creditor();
		Assert.Equal("Sorry! 50", Shown("Text").GetComponent<tk2dTextMesh>().text + " " + Shown("Value").GetComponent<tk2dTextMesh>().text);
		Assert.True(Shown("Gems").activeSelf && !Shown("Beans").activeSelf);

		Shown("Accept").GetComponent<tk2dUIItem>().SimulateClick();
		Step(15);
		Assert.Equal(50, CurrencyManager.Instance.GetCurrencyOwned(PurchaseCurrency.HardCurrency));
		Assert.True(Sent("AcceptedServerCreditorMessage"));
		Assert.True((await new ParseQuery<ParseMessage>().FindAsync()).Single().Dismissed);
		Assert.Empty(ParseMessageManager.Instance.AllMessages);
		Refresh();
		Assert.Null(Shown("Accept"));
	}

	[Fact]
	public void OnlyCompleteEligibleCreditsOfThePlayerShowAndWithdrawnOnesClose()
	{
		// None of these four shows: a fractional amount, a lives credit, a credit whose condition
		// is Never, and another user's credit.
		Credit(m_player, "MESSAGE_GIVE_SOFT_CURRENCY", 20.5);
		Credit(m_player, "MESSAGE_GIVE_LIVES", 20);
		Credit(m_player, "MESSAGE_GIVE_SOFT_CURRENCY", 20, "[{Type:'Never'}]");
		Credit(new ParseUser { ObjectId = "other" }, "MESSAGE_GIVE_SOFT_CURRENCY", 20);
		Creditor();
		Assert.Null(Shown("Accept"));

		ParseMessage credit = Credit(m_player, "MESSAGE_GIVE_SOFT_CURRENCY", 20, "[{Type:'Always'}]");
		Refresh();
		Assert.True(Shown("Beans").activeSelf);
		// Dismissing the message on the server and refreshing withdraws the credit, so the open
		// popup closes.
		credit.Dismissed = true;
		credit.SaveAsync();
		Refresh();
		Assert.False(UIPopupManager.Instance.IsCurrentlyShowingPopup);
	}
}
