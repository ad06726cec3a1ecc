/*
 * Holds one player's balance, oil, cost, income and return-on-investment figures, and keeps them
 * in step across the Photon network. Awake picks the player kind from the runtime subclass and
 * subscribes to game events. Start registers the player with NetworkRoom and announces it.
 * OnGameStarted sets the starting balance, hooks score updates and starts a passive-income
 * coroutine. Purchases and oil sales change balance, cost and income and recompute ROI, while
 * Update throttles the change events that refresh the HUD. After a reconnect, the money fields are
 * not sent over the stream until GetReconnectValues supplies them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasePlayer : Photon.MonoBehaviour
{
    /// <summary>
    /// Set in Awake from the runtime subclass, not assigned from outside.
    /// </summary>
    public enum Type { Local, Ai, Network };
     

    public int index;
    public int uid;
    public int photonId;
    public Color color;
    internal Type type;
    public Building mainBase;
    /// <summary>
    /// Prefab units spawned by SpawnUnits; each is recreated over the network from its network
    /// path.
    /// </summary>
    public BaseUnit[] startsWith;
    internal UnitController unitController;

    [SerializeField]
    protected int balance;
    [SerializeField]
    protected int oil;
    [SerializeField]
    protected float roi = -1;
    [SerializeField]
    protected int cost;
    [SerializeField]
    protected int income;

    private PlayerContainer playerContainer;

    private IGuiTycoonHud guihud;
    /// <summary>
    /// Counts Update frames since the last balance event; an event fires only once this exceeds 16,
    /// so changes close together fold into one event.
    /// </summary>
    private int wantToUpdateBalance = 0;
    private int guiBalance = 0;
    /// <summary>
    /// Float counter, but it still rises by one per frame and uses the same threshold as the
    /// balance counter.
    /// </summary>
    private float wantToUpdateROI = 0f;
    /// <summary>
    /// Starts at -1 to match roi's initial value, so no ROI event fires until roi actually changes.
    /// </summary>
    private float guiROI = -1;

    /// <summary>
    /// Gates whether OnPhotonSerializeView writes the money fields; stays false after a reconnect
    /// until GetReconnectValues sets it.
    /// </summary>
    private bool variablesAreReady = false;
    protected bool variableRequestSent = false;

    /// <summary>
    /// Spawn start distance from center.
    /// </summary>
    internal static int spawnStart = 1820;
    /// <summary>
    /// One corner per player, indexed by player index, so index must be 0 to 3; for example, index
    /// 1 starts at (1820, 0, 1820).
    /// </summary>
    internal static readonly Vector3[] spawnPositions = new Vector3[] {
        new Vector3(-spawnStart, 0, spawnStart),
        new Vector3(spawnStart, 0, spawnStart),
        new Vector3(spawnStart, 0, -spawnStart),
        new Vector3(-spawnStart, 0, -spawnStart)
    };

    public delegate void OnBalanceChanged();
    public event OnBalanceChanged onBalanceChanged;

    public delegate void OnROIChanged();
    public event OnROIChanged onROIChanged;

    public int Balance{
        get { return balance; }
        private set { balance = value; }
    }

    public int Oil
    {
        get { return oil; }
        protected set { oil = value; }
    }

    public float ROI
    {
        get { return roi; }
        protected set { roi = value; }
    }

    protected virtual void Awake()
    {
        // Makes Photon call OnPhotonSerializeView on this component and send only when the
        // observed values change.
        photonView.observed = this;
        photonView.synchronization = ViewSynchronization.UnreliableOnChange;      

        unitController = GetComponent<UnitController>();

        // A LocalPlayer that belongs to another client replaces itself with a NetworkPlayer before
        // reaching base.Awake, so that added component is the one classified here as Network.
        if (this is LocalPlayer)
        {
            type = Type.Local;
        }
        else if (this is AiPlayer)
        {
            type = Type.Ai;
        }
        else
        {
            type = Type.Network;
        }

        EventManager.Instance.SubscribeTo(EventManager.Event.GamePreStarted, OnPreGameStarted);
        EventManager.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);

        // After a reconnect, the stream withholds the money fields until the master's values
        // arrive through GetReconnectValues.
        if (ReconnectController.hasReconnected)
            variablesAreReady = false;
        else
        {
            variablesAreReady = true;
        }
    }

    protected virtual void Start()
    {
        Debug.Log("BasePlayer.Start index:" + index + " uid:" + uid + " photonId:" + photonId + " type:" + type);
        gameObject.name = index + " Player " + uid + " " + type;
        
        transform.position = Vector3.zero;

        // The returned container is what GetPrettyName reads, so that method needs Start to have
        // run first.
        playerContainer = NetworkRoom.Instance.SetBasePlayer(this);

        EventManager.Instance.TriggerEvent(EventManager.Event.PlayerAdded, this);
    }

    protected virtual void Update()
    {
        if (MainGame.Instance == null)
            return;

        // The counter keeps rising while nothing changes, so a change after a quiet spell is
        // reported on the next frame; only a change within 17 frames of the previous event has to
        // wait.
        if (guiBalance != balance && wantToUpdateBalance > 16)
        {
            if (onBalanceChanged != null)
                onBalanceChanged();

            guiBalance = balance;
            wantToUpdateBalance = 0;
        }
        wantToUpdateBalance++;

        if (guiROI != roi && wantToUpdateROI > 16)
        {
            if (onROIChanged != null)
                onROIChanged();

            guiROI = roi;
            wantToUpdateROI = 0f;
        }
        wantToUpdateROI++;

        //  cheat code for testing
        if (MainGame.Instance.canCheat)
        {
            // Keypad plus adds one passive-income worth of oil, and minus removes it; with Shift
            // it applies to the local player, without Shift to AI players. Every player instance
            // runs this check, so one key press reaches each matching player.
            if (Input.GetKeyUp(KeyCode.KeypadPlus) || Input.GetKeyUp(KeyCode.KeypadMinus))
            {
                int mlt = Input.GetKeyUp(KeyCode.KeypadPlus) ? 1 : -1;

                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (type == Type.Local)
                        AddOil(SingletonMonoBehaviour<GameBalance>.Instance.passiveIncome * mlt);
                }
                else
                {	// if ai active
                    if (type == Type.Ai)
                        AddOil(SingletonMonoBehaviour<GameBalance>.Instance.passiveIncome * mlt);
                }
            }
        }
    }

    /// <summary>
    /// Skips unsubscribing when no EventManager is present.
    /// </summary>
    protected void OnDestroy()
    {       
        if (SingletonMonoBehaviour<EventManager>.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GamePreStarted, OnPreGameStarted);
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
        }
    }

    public string GetPrettyName()
    {
        if (this.playerContainer.isAi)
        {
            return AiPlayer.GetName(index);
        }
        else
            return playerContainer.photonPlayer.name;
    }

    /// <summary>
    /// Each unit spawns a little closer to the centre: offset falls by 0.052 per unit, giving
    /// 0.948, 0.896 and so on. For index 0, the first unit lands near (-1725.4, 0, 1725.4). A
    /// failure on one unit is logged, and the loop goes on to the next.
    /// </summary>
    public void SpawnUnits()
    {
        float offset = 1f;

        Vector3 spawnMapPosition = spawnPositions[index];
        spawnMapPosition.y = 0;  //  set the Y to Zero 
                                 //  just a fix to ignore the height of the vessel. 
                                 //  map center is not at sea level and has a offset from 0,0,0.

        foreach (BaseUnit bu in startsWith)
        {
            try
            {
                offset -= 0.052f;
                Vector3 spawnPosition = spawnMapPosition * offset;
                BaseUnit instance = BaseUnit.CreateBaseUnit(bu.GetNetWorkPath(), uid, photonId, spawnPosition, Quaternion.identity);
                unitController.Add(instance);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e, this);
            }
        }
    }

    private void OnPreGameStarted()
    {
        
    }

    private void OnGameStarted()
    {
        // On a reconnect, balance, cost and income are kept as GetReconnectValues set them.
        if (!ReconnectController.hasReconnected)
            balance = SingletonMonoBehaviour<GameBalance>.Instance.startBalance;

        onBalanceChanged += UpdateScore;
        UpdateScore();

        if (!ReconnectController.hasReconnected)
        {
            cost = 0;
            income = 0;
        }
        
        // The HUD is fetched after the first UpdateScore call, so that call only runs the feedback
        // checks and returns before touching the HUD.
        guihud = SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud;

        StartCoroutine(GeneratePassiveIncome());
    }

    /// <summary>
    /// Every passiveIncomeTime seconds, adds passiveIncome through the Balance setter unless the
    /// balance has already reached passiveIncomeMax. A balance just under the cap can end up above
    /// it. Cost and income are unchanged, so ROI is unaffected.
    /// </summary>
    IEnumerator GeneratePassiveIncome()
    {
        while (Application.isPlaying)
        {
            yield return new WaitForSeconds(SingletonMonoBehaviour<GameBalance>.Instance.passiveIncomeTime);

            if (balance >= SingletonMonoBehaviour<GameBalance>.Instance.passiveIncomeMax)
            {
            }
            else
            {
                Balance += SingletonMonoBehaviour<GameBalance>.Instance.passiveIncome;
            }
        }
    }


    [RPC]
    public void SyncTime(long utcTime)
    {
        TimeCalendar.Instance.currentGameUtcTime = new DateTime(utcTime);
    }

    /// <summary>
    /// Broadcasts this instance's balance, cost and income to all clients; the RPC name is taken
    /// from a delegate to GetReconnectValues.
    /// </summary>
    [RPC]
    public void MasterReconnectPlayer()
    {
        string rpcName = new Action<int, int, int>(GetReconnectValues).Method.Name;
        photonView.RPC(rpcName, PhotonTargets.All, balance, cost, income);
    }

    [RPC]
    public void GetReconnectValues(int inBalance, int inCost, int inIncome)
    {
        // Only the owning client applies the values; other copies ignore the call.
        if (photonView.isMine)
        {
            balance = inBalance;
            cost = inCost;
            income = inIncome;
            // Equal cost and income, including both being 0, gives -1 instead of running
            // CalculateROI.
            if (cost == income)
            {
                roi = -1;
            }
            else
            {
                CalculateROI();
            }

            variablesAreReady = true;

            if (onBalanceChanged != null)
                onBalanceChanged();
            if (onROIChanged != null)
                onROIChanged();
        }
    }

    /// <summary>
    /// Oil converts to money at crudeOilPrice. For example, 3 oil at price 100 adds 300 to both
    /// balance and income. Negative oil, as the cheat minus key sends, lowers all three.
    /// </summary>
    public void AddOil(int newOil)
    {
        oil += newOil;

        Balance += newOil * SingletonMonoBehaviour<GameBalance>.Instance.crudeOilPrice;
        income += newOil * SingletonMonoBehaviour<GameBalance>.Instance.crudeOilPrice;
        CalculateROI();
    }

    public bool CanPurchase(int price)
    {
        return balance >= price;
    }

    /// <summary>
    /// On refusal, the voice plays only for the local player; on success, balance falls and cost
    /// rises by the price.
    /// </summary>
    public bool Purchase(int price)
    {
        if (!CanPurchase(price))
        {
            if (type == Type.Local)
                AudioVoiceController.PlayVoice(VoiceMessages.InsufficientFunds);

            return false;
        }
        else
        {
            Balance -= price;
            cost += price;
            CalculateROI();
            return true;
        }
    }

    /// <summary>
    /// Skips the CanPurchase check, so the balance can go below zero.
    /// </summary>
    public void ForcePurchase(int price)
    {
        Balance -= price;
        cost += price;
        CalculateROI();
    }

    private void CalculateROI()
    {
        // Ratio of net gain to cost: income 1500 and cost 1000 give 0.5. With cost 0, float
        // division gives infinity, or NaN when income is also 0.
        roi = (float)((float)income - cost) / cost;
    }

    public static BasePlayer FindPlayerFromChild( Transform trans )
    {
        BasePlayer player = null;
        // Returns null for a null or root transform; otherwise it searches up the parents.
        if (trans != null && trans.parent != null)
        {
            player = NGUITools.FindInParents<BasePlayer>(trans);
        }
        return player;
    }

    /// <summary>
    /// With endGameOil 1000, the halfway feedback fires from 500 oil and the almost-won feedback
    /// from 900. Both are rechecked on every balance event once passed.
    /// </summary>
    private void UpdateScore()
    {
        //  half of winning points
        if (oil >= SingletonMonoBehaviour<GameBalance>.Instance.endGameOil * 0.5f)
            FeedbackManager.OnAtHalfwayPoint(this);

        if (oil >= SingletonMonoBehaviour<GameBalance>.Instance.endGameOil * 0.9f)
            FeedbackManager.OnAlmostWon(this);

        if (guihud == null)
            return;

        PlayerContainer playerConsole = NetworkRoom.Instance.PlayerContainerFromIndex(index);

        if (playerConsole == null)
        {
            return;
        }

        guihud.SetPlayerOil(playerConsole.isAi ? AiPlayer.GetName(index) : playerConsole.photonPlayer.name, index, this.oil, this.roi, this.color);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write order must match read order: the flag first, then the five fields only when it is
        // true.
        if (stream.isWriting)
        {
            stream.SendNext(variablesAreReady);
            if (variablesAreReady)
            {
                stream.SendNext(balance);
                stream.SendNext(oil);
                stream.SendNext(roi);
                stream.SendNext(cost);
                stream.SendNext(income);
            }
        }
        else
        {
            variablesAreReady = (bool)stream.ReceiveNext();
            if (variablesAreReady)
            {
                balance = (int)stream.ReceiveNext();
                oil = (int)stream.ReceiveNext();
                roi = (float)stream.ReceiveNext();
                cost = (int)stream.ReceiveNext();
                income = (int)stream.ReceiveNext();
            }
        }

    }

    /// <summary>
    /// Logs uid 0 but still searches. It checks NetworkRoom containers first; a matching container
    /// without a player stops that loop and falls back to a scene search over LocalPlayer, AiPlayer
    /// and NetworkPlayer objects.
    /// </summary>
    public static BasePlayer FindPlayerFromUid( int aUid )
    {
        if ( aUid == 0 ) {
            Debug.LogError("Could not Find BasePlayer invalid uid:" + aUid);
        }
        PlayerContainer[] players = NetworkRoom.Instance.allPlayers;

        foreach ( PlayerContainer pc in players )
        {
            if ( pc == null )
            {
                continue;
            }
            if ( pc.uid == aUid ) {
                if (pc.player == null) {
                    break;
                }
                return pc.player;
            }        
        }
        List<BasePlayer> baseplayers = new List<BasePlayer>();
        // A null result is skipped, and the scene search continues with the other player types.
        BasePlayer[] locPlayers = FindObjectsOfType(typeof(LocalPlayer)) as BasePlayer[];
        if ( locPlayers != null ) {
            baseplayers.AddRange(locPlayers);
        }
        BasePlayer[] AiPlayers = FindObjectsOfType(typeof(AiPlayer)) as BasePlayer[];
        if ( AiPlayers != null ) {
            baseplayers.AddRange(AiPlayers);
        }
        BasePlayer[] netPlayers = FindObjectsOfType(typeof(NetworkPlayer)) as BasePlayer[];
        if ( netPlayers != null ) {
            baseplayers.AddRange(netPlayers);
        }
        foreach (BasePlayer player in baseplayers) {
            if (player == null) {
                continue;
            }
            if (player.uid == aUid) {
                return player;
            }
        }

        return null;
    }

    /// <summary>
    /// Indents by three tabs per player index, so higher indices print further right.
    /// </summary>
    public override string ToString()
    {
        string prefix = string.Empty;
        for ( int i = 0; i < index; i++ ) {
            prefix += "\t\t\t";
        }
        string myname = this.GetType().ToString();
        int myindex = this.index;
        string myuname = this.name;
        return string.Format(prefix+"{0}(name:{1}, index:{2}).\n"+prefix+" .", myname,myuname,myindex);
    }
}
