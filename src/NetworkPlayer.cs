/*
 * Player component for remote participants, added at runtime by LocalPlayer.Awake; all
 * synchronisation and change events come from BasePlayer.
 */
using UnityEngine;

public class NetworkPlayer : BasePlayer
{
    private int oldOwnBalance;
    private int oldOpponentScore;
    private int oldTime;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void OnDestroy()
    {
        // Keeps BasePlayer's unsubscription, which this private method would otherwise hide.
        base.OnDestroy();
        
        if (SingletonMonoBehaviour<EventManager>.Present)
        {
        }
    }
}
