/// <summary>
/// Popup that names the Sensors level a mission needs; its upgrade button navigates to the Base
/// screen, adds an upgrade screen parameter, then closes.
/// </summary>
public class SensorUpgradePopup : Popup
{
	public tk2dTextMesh sensorLabel;

	public void Refresh(int sensorLevel)
	{
		this.sensorLabel.text = "You must upgrade the Sensors to Level " + sensorLevel + " to begin this mission.";
	}

	public void OnUpgradeTapped()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
		Managers.ScreenMgr.ScreenParams.Add("heliupgrade", 5.ToString());
		this.ClosePopup();
	}
}
