using UnityEngine;

/// <summary>
/// Logo button on a unit with lock, shutdown and movement-lock states plus an oil bar.
/// </summary>
public interface IGuiBaseUnitLogo {
	void SetLogoButton(System.Action action);
	void Lock(bool isLocked); //if equipment is bought or the max level is reached
	void Shutdown(bool isShutdown);	//if equipment needs to be shutdown
	void LockMovement(bool isLocked);	//if equipment is currently used
	void UpdateOilBar(Vector2 minMaxRange, string barText);	//to update oil bar for levels
}
