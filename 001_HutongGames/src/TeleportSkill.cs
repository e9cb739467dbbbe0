/*
 * Swaps the player between its normal body and a teleport-form child object, hiding the HUD
 * controls and blocking character switching while the form is active. Teleport delegates to
 * CurrentStart, and only while the TeleportWithJump flag is on. That flag is stored as a
 * PlayerPrefs integer.
 */
using UnityEngine;

public class TeleportSkill : MonoBehaviour {
	public GameObject	TeleportForm;

	private GameObject	thisTeleportForm;
	private PlatformerController pController;

	public bool FallingFromTeleport { get; set; }

	public bool Teleporting
	{
		get;
		private set;
	}
	public TeleportLocation NextLocation
	{
		get;
		set;
	}
	public TeleportStart CurrentStart
	{
		get;
		set;
	}

    public static bool TeleportWithJump
    {
        get
        {
            // Any nonzero stored value reads as true.
            return (PlayerPrefs.GetInt("TPWJ", 0) == 0) ? false : true;
        }
        set
        {
            PlayerPrefs.SetInt("TPWJ", (value == false) ? 0 : 1);
        }
    }
    private bool		inTeleportForm;

	#region Helpers
	void		Awake() {
        // Forces the flag to true, overwriting the stored preference each time Awake runs.
        TeleportWithJump = true;
		pController = GetComponent<PlatformerController>();
	}
	////////////////////
	public bool	IsTeleporting {
		get{
			return (inTeleportForm);
		}
	}
	public void	SwitchToTeleportForm() {
		pController.moveSkill.IsSwitchingDirection = false;
		// The guard makes repeated calls harmless; the form is parented so it moves with the
		// player.
		if (!inTeleportForm) {
			pController.Hide();
			Teleporting = true;
			thisTeleportForm = Instantiate(TeleportForm, transform.position, Quaternion.identity) as GameObject;
			thisTeleportForm.transform.parent = transform;
			inTeleportForm = true;
            HUDManager.HideSwitchVisuals(1);
            HUDManager.HideJoystick();
            PlatformerController.SetSwitchingBlock(true, false);
        }
	}
	////////////////////
	public void SwitchToNormalForm(bool setSwitchingBlock = true)
	{
		// Motion is zeroed so the player does not carry its old velocity. Dead players stay
		// hidden, and passing false leaves switching blocked for the caller.
		if (inTeleportForm) {
            Destroy(thisTeleportForm);
			Teleporting = false;
			if (!pController.IsDead())
				pController.Show();
			inTeleportForm = false;
			CurrentStart = null;
			pController.moveSkill.movementSpeed = 0;
			pController.moveSkill.verticalSpeed = 0;
			pController.moveSkill.inAirVelocity = Vector3.zero;
            pController.moveSkill.WasTeleporting = true;
            HUDManager.ShowSwitchVisuals(1, false);
            HUDManager.ShowJoystick(Vector2.zero);
            if (setSwitchingBlock)
                PlatformerController.SetSwitchingBlock(false, false);
        }
	}

	public void	Teleport()
	{
        // Needs both a current start and the flag; NextLocation is passed as is.
        if (CurrentStart && TeleportWithJump)
        {
            CurrentStart.TeleportTo(NextLocation);
        }
	}
	#endregion
}
