using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void FirstBikeChoiceGrantsSelectsAndSavesTheBike()
	{
		Assert.Contains("SCOOTER | CRUISER", Shown);
		Play.Tap("btn_bike2");
		Play.Tap("btn_select");
		Assert.True(User.IsBikeOwned(eBike.Cruiser));
		Assert.Equal((int)eBike.Cruiser, User.SelectedBike);
		Assert.Contains("YOU OWN 1/6 BIKES", Shown);
		Assert.DoesNotContain("[StartBikeSelectGUI]", Shown);
	}
}
