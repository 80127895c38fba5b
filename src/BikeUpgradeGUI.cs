/*
 * Fills one bike's upgrade panel from a BikeData record and the user's saved levels for that bike.
 * RefreshGUI reads one level per stat from User. For each of the three stats it shows either a
 * priced upgrade button or a maxed label, prints the current value, and sizes two bars, one for
 * the current level and one for the next. Each bar's width is the stat mapped linearly from a
 * fixed range onto 0..1, applied both as the material's texture scale and as the transform's x
 * scale.
 */
using UnityEngine;

public class BikeUpgradeGUI : MonoBehaviour
{
	
	public TextMesh txt_bikeName;
	
	[Header( "Bike Upgrade - Speed" )]
	public TextMesh txt_bikeSpeed;
	public Transform btn_upgradeBike_Speed;
    public TextMesh txt_upgradePrice_Speed;
	public TextMesh txt_upgradeBike_Speed_maxed;
	public Transform pbSpeedScaler;
	public MeshRenderer pbSpeed;
	public Transform pbSpeedScaler_next;
	public MeshRenderer pbSpeed_next;
	
	[Header( "Bike Upgrade - Handling" )]
	public TextMesh txt_bikeHandling;
	public Transform btn_upgradeBike_Handling;
    public TextMesh txt_upgradePrice_Handling;
	public TextMesh txt_upgradeBike_Handling_maxed;
	public Transform pbHandlingScaler;
	public MeshRenderer pbHandling;
	public Transform pbHandlingScaler_next;
	public MeshRenderer pbHandling_next;
	
	[Header( "Bike Upgrade - Fuel" )]
	public TextMesh txt_bikeFuel;
	public Transform btn_upgradeBike_Fuel;
    public TextMesh txt_upgradePrice_Fuel;
	public TextMesh txt_upgradeBike_Fuel_maxed;
	public Transform pbFuelScaler;
	public MeshRenderer pbFuel;
	public Transform pbFuelScaler_next;
	public MeshRenderer pbFuel_next;

	public void RefreshGUI( BikeData bikeData )
	{
		txt_bikeName.SetText( bikeData.Name );
		
		bool owned = User.IsBikeOwned( bikeData.BikeType );
		
		int bikeLevelSpeed    = User.GetBikeLevel( bikeData.BikeType, eUpgrade.speed    );
		int bikeLevelHandling = User.GetBikeLevel( bikeData.BikeType, eUpgrade.handling );
		int bikeLevelFuel     = User.GetBikeLevel( bikeData.BikeType, eUpgrade.brake    );

		// Level 4 is the top. The button shows only for owned bikes below it, while the maxed
		// label shows at exactly 4, owned or not. The price is looked up with level+1, e.g. 3 at
		// level 2.
		btn_upgradeBike_Speed.gameObject.SetActive( owned && bikeLevelSpeed<4 );
		txt_upgradeBike_Speed_maxed.gameObject.SetActive( bikeLevelSpeed==4 );
		// At level 4 the price text is not rewritten and keeps its previous value.
		if( bikeLevelSpeed<4 )
		{
            txt_upgradePrice_Speed.SetText( "$" + Util.FormatCash( User.GetUpgradePrice( bikeData.BikeType, bikeLevelSpeed+1 ) ) );
		}
		
		btn_upgradeBike_Handling.gameObject.SetActive( owned && bikeLevelHandling<4 );
		txt_upgradeBike_Handling_maxed.gameObject.SetActive( bikeLevelHandling==4 );
		if( bikeLevelHandling<4 )
		{
            txt_upgradePrice_Handling.SetText(  "$" + Util.FormatCash( User.GetUpgradePrice( bikeData.BikeType, bikeLevelHandling+1 ) ) );
		}

		btn_upgradeBike_Fuel.gameObject.SetActive( owned && bikeLevelFuel<4 );
		txt_upgradeBike_Fuel_maxed.gameObject.SetActive( bikeLevelFuel==4 );
		if( bikeLevelFuel<4 )
		{
            txt_upgradePrice_Fuel.SetText( "$" + Util.FormatCash( User.GetUpgradePrice( bikeData.BikeType, bikeLevelFuel+1 ) ) );
		}
		
		
		float min = 0;
		float max = 0;
		float prog = 0;
		// The level indexes the stat arrays directly, so a level of 4 reads index 4.
		txt_bikeSpeed.SetText( bikeData.MaxSpeed[bikeLevelSpeed ] + string.Empty );
		
		min=50;
		max=120;
		// Speed maps 50..120 onto 0..1: a speed of 85 gives (85-50)/70 = 0.5. There is no
		// clamping, so values outside the range give widths below 0 or above 1.
		prog = (bikeData.MaxSpeed[bikeLevelSpeed ]-min)/(max-min);
		pbSpeed.material.mainTextureScale = new Vector2( prog,1 );
		pbSpeedScaler.localScale = new Vector3( prog,1,1 );
		
		// The next-level bar shows only for owned bikes whose array has a further entry; otherwise
		// its width collapses to zero.
		if( owned && bikeLevelSpeed+1 < bikeData.MaxSpeed.Length )
		{
			prog = (bikeData.MaxSpeed[bikeLevelSpeed+1]-min) / (max-min);
		}
		else
		{
			prog = 0;
		}
		pbSpeed_next.material.mainTextureScale = new Vector2( prog,1 );		
		pbSpeedScaler_next.localScale = new Vector3( prog,1,1 );
		
		
		txt_bikeHandling.SetText( bikeData.Handling[bikeLevelHandling ] + string.Empty );
		
		min=5;
		max=25;
		// Handling maps 5..25: a value of 15 gives (15-5)/20 = 0.5.
		prog = (bikeData.Handling[bikeLevelHandling ]-min)/(max-min);
		pbHandling.material.mainTextureScale = new Vector2( prog,1 );
		pbHandlingScaler.localScale = new Vector3( prog,1,1 );
		
		if( owned && bikeLevelHandling+1 < bikeData.Handling.Length )
		{
			prog = (bikeData.Handling[bikeLevelHandling+1]-min) / (max-min);
		}
		else
		{
			prog = 0;
		}
		pbHandling_next.material.mainTextureScale = new Vector2( prog,1 );		
		pbHandlingScaler_next.localScale = new Vector3( prog,1,1 );
		
		txt_bikeFuel.SetText( bikeData.Fuel[bikeLevelFuel ] + string.Empty );
		
		min=5;
		max=20;
		// Fuel maps 5..20: a value of 11 gives (11-5)/15 = 0.4.
		prog = (bikeData.Fuel[bikeLevelFuel]-min)/(max-min);
		pbFuel.material.mainTextureScale = new Vector2( prog,1 );
		pbFuelScaler.localScale = new Vector3( prog,1,1 );
		
		if( owned && bikeLevelFuel+1 < bikeData.Fuel.Length )
		{
			prog = (bikeData.Fuel[bikeLevelFuel+1]-min) / (max-min);
		}
		else
		{
			prog = 0;
		}
		pbFuel_next.material.mainTextureScale = new Vector2( prog,1 );		
		pbFuelScaler_next.localScale = new Vector3( prog,1,1 );
	}

}
