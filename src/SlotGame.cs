/*
 * Runs one slot machine scene. On start it requests the game config, then the game state, and
 * keeps the lines, bet, free spin counters, spin mode and symbol table that other components read
 * through the static current instance. A spin event starts a delayed spin request and a wait that
 * raises CanStop once a result exists; the reels are then told to stop after the spin mode's
 * duration. After a reel-stop event finds every reel in mode none, the class fills the
 * EventAggregator queue with the result's events and runs it. While free spins remain, that queue
 * ends with another spin, so spins chain without player input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SlotGame : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static properties below dereference it, so reading them before that Awake,
    /// or with no instance in the scene, throws a NullReferenceException.
    /// </summary>
    public static SlotGame current;

    public static SpinMode CurrentSpinMode
    {
        get
        {
            return current.m_spinMode;
        }
    }

    public static SpinAnticipation CurrentAnticipation
    {
        get
        {
            return current.m_anticipation;
        }
    }

    /// <summary>
    /// Switches only to a mode the config listed under this name; an unknown name, or a mode equal
    /// to the active one, changes nothing and raises no event, so SpinModeChanged fires only on a
    /// real change.
    /// </summary>
    public void SetSpinMode(string spinModeName)
    {
        if (spinModeDic.ContainsKey(spinModeName) && m_spinMode != spinModeDic[spinModeName])
        {
            m_spinMode = spinModeDic[spinModeName];
            EventAggregator.CallEvent(ESlotEvent.SlotEventSpinModeChanged, null);
        }
    }

    public int game_id;

    [SerializeField]
    public List<SymbolInfo> symbolsInfo = new List<SymbolInfo>();

    /// <summary>
    /// Filled from symbolsInfo in Awake and looked up by symbol id when config reels are parsed and
    /// when a win combination's display time is read.
    /// </summary>
    internal Dictionary<int, SymbolInfo> symbols = new Dictionary<int, SymbolInfo>();
    public UIReel[] reels = new UIReel[0];

    /// <summary>
    /// Allowed line counts and bets, replaced from the server config; IncrementLine, IncrementBet
    /// and SetMaxBet step through them in order and take the last entry as the maximum, so the
    /// server must send them ascending for that to be the largest.
    /// </summary>
    int[] line_array = new int[] { 1 };
    float[] bets_array = new float[] { 1 };

    public int lines
    {
        get
        {
            return m_lines;
        }
        set
        {
            // Raises OnLinesChanged on every assignment, even when the value is unchanged, unlike
            // free_spins below.
            m_lines = value;
            if (OnLinesChanged != null)
                OnLinesChanged.Invoke(m_lines, m_max_lines);
        }
    }
    public int max_lines
    {
        get
        {
            return m_max_lines;
        }
        set
        {
            m_max_lines = value;
            if (OnLinesChanged != null)
                OnLinesChanged.Invoke(m_lines, m_max_lines);
        }
    }
    public float bet
    {
        get
        {
            return m_bet;
        }
        set
        {
            m_bet = value;
            if (OnBetChanged != null)
            {
                OnBetChanged.Invoke(m_bet);
            }
        }
    }

    public int free_spins
    {
        get
        {
            return m_free_spins;
        }
        set
        {
            // Notifies only on a real change; OnGetGameState invokes OnFreeSpinsChanged itself for
            // the case where the loaded count equals the old one.
            if(m_free_spins != value)
            {
                m_free_spins = value;
                if(OnFreeSpinsChanged != null)
                {
                    OnFreeSpinsChanged();
                }
            }    
        }
    }

    public int current_free_spin
    {
        get
        {
            return m_current_free_spin;
        }
        set
        {
            m_current_free_spin = value;
        }
    }

    public int new_free_spins
    {
        get
        {
            return m_new_free_spins;
        }
        set
        {
            if(m_new_free_spins != value)
            {
                m_new_free_spins = value;
                
            }
        }
    }

    /// <summary>
    /// Read-only here; only ParseGameState writes the backing field.
    /// </summary>
    public float free_spins_win
    {
        get
        {
            return m_free_spins_win;
        }
    }


    int m_free_spins = 0;
    int m_current_free_spin = 0;
    int m_new_free_spins = 0;
    float m_free_spins_win = 0;

    int m_lines = 1;
    /// <summary>
    /// Default maximum used until a config arrives; the config overwrites it with the last
    /// line_increment entry.
    /// </summary>
    int m_max_lines = 20;
    float m_bet = 1; 

    /// <summary>
    /// Static, so listeners subscribe without holding the instance; they are passed the new values
    /// rather than reading them back.
    /// </summary>
    public static System.Action<float> OnBetChanged;
    public static System.Action<int,int> OnLinesChanged;

    public static System.Action OnFreeSpinsChanged;

    #region Symbols parameters
    /// <summary>
    /// NonSerialized, so Unity neither saves nor shows these and the values written here are the
    /// ones used.
    /// </summary>
    [System.NonSerialized]
    public int normalDept = -10;

    [System.NonSerialized]
    public int activeDept = -6;

    [System.NonSerialized]
    public int activeExDept = 0;
    #endregion Symbols parameters

    #region Symbol Frames
    [Header("Symbol Frames")]
    [SerializeField]
    [Space(10)]
    public List<FrameInfo> frames = new List<FrameInfo>();
    
    /// <summary>
    /// Linear search that returns the first frame with the id, or null when none matches.
    /// </summary>
    public FrameInfo GetFrameInfo(int id)
    {
        foreach(FrameInfo fi in frames)
        {
            if (fi.id == id)
                return fi;
        }
        return null;
    }
    #endregion Symbol Frames

    #region Spin Mode
    /// <summary>
    /// Filled once from the config's spinModes; SetSpinMode selects from it by name.
    /// </summary>
    internal Dictionary<string, SpinMode> spinModeDic = new Dictionary<string, SpinMode>();
    /// <summary>
    /// Default mode and anticipation objects serve until the state names a mode and the config
    /// sends anticipation parameters.
    /// </summary>
    SpinMode m_spinMode = new SpinMode();
    SpinAnticipation m_anticipation = new SpinAnticipation();
    #endregion Spin Mode

    #region Messages
    /// <summary>
    /// current is set before anything else so code run from these calls can already reach the
    /// instance; each AddListener here has a matching RemoveListener in OnDestroy, so a new handler
    /// needs both.
    /// </summary>
    void Awake()
    {
        current = this;
        InitSymbols();

        EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.AddListener(ESlotEvent.SlotEventReelStopSingle, OnReelStop);
        EventAggregator.AddListener(ESlotEvent.SlotEventStopClick, StopClick);
        EventAggregator.AddListener(ESlotEvent.SlotEventBetClick, IncrementBet);
        EventAggregator.AddListener(ESlotEvent.SlotEventLinesClick, IncrementLine);
        EventAggregator.AddListener(ESlotEvent.SlotEventMaxBetClick, SetMaxBet);

        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, StopEventQueue);

        EventAggregator.AddListener(ESlotEvent.SlotEventStartBonusGame, StartBonusGame);
        EventAggregator.AddListener(ESlotEvent.SlotEventFinishBonusGame, FinishBonusGame);

        EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols, HightLightFreespins);
        EventAggregator.AddListener(ESlotEvent.SlotEventStartFreeSpins, StartFreeSpins); 

        EventAggregator.AddListener(ESlotEvent.SlotEventBigWin, OnBigWin);
        EventAggregator.AddListener(ESlotEvent.SlotEventMegaWin, OnMegaWin);

        EventAggregator.AddListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
        EventAggregator.AddListener(ESlotEvent.SlotEventLockReels, LockReelsForNextSpin);

    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventReelStopSingle, OnReelStop);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStopClick, StopClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBetClick, IncrementBet);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLinesClick, IncrementLine);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventMaxBetClick, SetMaxBet);

        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, StopEventQueue);

        EventAggregator.RemoveListener(ESlotEvent.SlotEventStartBonusGame, StartBonusGame);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFinishBonusGame, FinishBonusGame);

        EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols, HightLightFreespins);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStartFreeSpins, StartFreeSpins); 

        EventAggregator.RemoveListener(ESlotEvent.SlotEventBigWin, OnBigWin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventMegaWin, OnMegaWin);

        EventAggregator.RemoveListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLockReels, LockReelsForNextSpin);

        // Drops any events still queued so a half-played result sequence does not run on after
        // this object is destroyed.
        EventAggregator.ClearQueue();
    }
    #endregion Messages

    /// <summary>
    /// The first entry for each id wins; later entries with the same id are skipped without notice.
    /// </summary>
    void InitSymbols()
    {
        foreach(SymbolInfo s in symbolsInfo)
        {
            if(!symbols.ContainsKey(s.id))
            {
                symbols.Add(s.id, s);
            }
        }
    }

    void Start()
    {
        // Starts the load chain config, then state; it runs in Start, after every object's Awake
        // in the scene.
        GetGameConfig();
    }

    void GetGameConfig()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){{"game_id", game_id}};
        GameServer.current.Request("games/config", "POST", parameters, OnGetGameConfig);
    }

    /// <summary>
    /// The state is requested whether or not the config arrived; on a failed config the defaults of
    /// one line and a bet of 1 stay in place.
    /// </summary>
    void OnGetGameConfig(RequestData result)
    {
        if(result.isSuccess)
        {
            JSON json = result.Result;

            if(json.fields.ContainsKey("config"))
            {
                ParseGameConfig(json.ToJSON("config"));
            }    
        }

        GetGameState();
    }

    /// <summary>
    /// Used on level up; only the line and bet steps are refreshed, since re-adding spin modes with
    /// Dictionary.Add would throw on names already present.
    /// </summary>
    void ReinitGameConfig()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){{"game_id", game_id}};
        GameServer.current.Request("games/config", "POST", parameters, OnGetReinitGameConfig);
    }

    /// <summary>
    /// On failure the old steps are kept and, unlike the first load, no state request follows.
    /// </summary>
    void OnGetReinitGameConfig(RequestData result)
    {
        if(result.isSuccess)
        {
            JSON json = result.Result;

            if(json.fields.ContainsKey("config"))
            {
                ParseReinitGameConfig(json.ToJSON("config"));
            }    
        }
    }

    void OnLevelUp(EventMessage mes)
    {
        ReinitGameConfig();
    }

    internal void GetGameState()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(){{"game_id", game_id}};
        GameServer.current.Request("games/state", "POST", parameters, OnGetGameState);
    }

    /// <summary>
    /// A failed request returns before Transition.Set(false), so nothing from the state is applied.
    /// </summary>
    void OnGetGameState(RequestData result)
    {
        if(!result.isSuccess)
        {
            return;
        }
        
        JSON json = result.Result;

        if(json.fields.ContainsKey("state"))
        {
            ParseGameState(json.ToJSON("state"));
        }

        if(json.fields.ContainsKey("player"))
        {
            Player.UpdatePlayer(json.ToJSON("player"));
        }

        // Free spins left over from the loaded state restart the free spin sequence; the start
        // event carries no message, so StartFreeSpins shows no "+N" label for it.
        if(free_spins > 0)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventStartFreeSpins, null);    
            // Called directly because the free_spins setter stays silent when the loaded count
            // equals the old one.
            if(OnFreeSpinsChanged != null)
            {
                OnFreeSpinsChanged();
            }
        }

        Transition.Set(false);
    }

    /// <summary>
    /// line_increment and bet_increment must be non-empty, since the last index is read; for
    /// example [1, 5, 10, 20] sets the maximum to 20.
    /// </summary>
    public void ParseGameConfig(JSON json)
    {
        line_array = json.ToArray<int>("line_increment");
        // Written to the field, not the property, so OnLinesChanged is not raised here.
        m_max_lines = line_array[line_array.Length - 1];

        bets_array = json.ToArray<float>("bet_increment");
        
        if(json.fields.ContainsKey("reels"))
        {
            MessageInitReels mes = new MessageInitReels();

            JSON[] jsonReels = json.ToArray<JSON>("reels");
            mes.reels = new Dictionary<int, List<SymbolInfo>>();

            // Every symbol id in a reel's slot list must exist in symbols, otherwise the lookup
            // throws KeyNotFoundException and the remaining config is not parsed.
            for(int i = 0, max_i = jsonReels.Length; i < max_i; i++)
            {
                int reelId = jsonReels[i].ToInt("id");
                int[] symbolsIds = jsonReels[i].ToArray<int>("slot");
                
                List<SymbolInfo> list = new List<SymbolInfo>();

                for(int j = 0, max_j = symbolsIds.Length; j < max_j; j++)
                {
                    list.Add(symbols[symbolsIds[j]]);
                }

                // The reel's strip is stored in reverse of the server order, for example slot [3,
                // 7, 9] becomes the list [9, 7, 3].
                list.Reverse();

                 mes.reels.Add(reelId, list);
            }

            mes.start_positions = json.ToArray<int>("start_positions");
            EventAggregator.CallEvent(ESlotEvent.SlotEventReceiveReels, mes); 
        }

        if(json.fields.ContainsKey("spinModes"))
        {
            JSON[] jsonSpinModes = json.ToArray<JSON>("spinModes");

            // Each spinModes entry is an object whose fields map mode names to their parameters; a
            // name repeated anywhere makes Dictionary.Add throw.
            foreach(JSON spinMode in jsonSpinModes)
            {
                foreach(KeyValuePair<string, object> modePair in spinMode.fields)
                {  
                    spinModeDic.Add(modePair.Key, new SpinMode((JSON)modePair.Value));
                }
            }
        }

        // Without this key the previous anticipation settings stay in use.
        if (json.fields.ContainsKey("anticipationParameters"))
        {
            m_anticipation = new SpinAnticipation(json.ToJSON("anticipationParameters"));         
        }
    }

    public void ParseReinitGameConfig(JSON json)
    {
        line_array = json.ToArray<int>("line_increment");
        m_max_lines = line_array[line_array.Length - 1];

        bets_array = json.ToArray<float>("bet_increment");
    }

    /// <summary>
    /// The new and current free spin counts are set before free_spins, so OnFreeSpinsChanged
    /// listeners fired by that setter already see them; bet and lines go through their properties
    /// and raise their events.
    /// </summary>
    public void ParseGameState(JSON json)
    {
        new_free_spins = json.ToInt("new_free_spins");
        current_free_spin = json.ToInt("current_free_spin");
        free_spins = json.ToInt("free_spins");

        m_free_spins_win = json.ToFloat("free_spins_win");

        bet = json.ToFloat("last_bet");
        lines = json.ToInt("last_lines");
        // A mode name not in spinModeDic leaves the current mode unchanged.
        SetSpinMode(json.ToString("mode"));
    }


    /// <summary>
    /// Cycles through line_array and wraps: with [1, 5, 10, 20], 10 gives 20 and 20 gives 1; a
    /// count not in the array gives IndexOf -1, so it moves to the first entry.
    /// </summary>
    public void IncrementLine(EventMessage mes)
    {
        int nextLine = System.Array.IndexOf<int>(line_array, m_lines) + 1; 
        nextLine = nextLine >= line_array.Length ? 0 : nextLine;
        lines = line_array[nextLine];
    }

    /// <summary>
    /// Same cycle for bets, found by exact float equality, so a loaded bet that does not exactly
    /// match any step restarts at the first step.
    /// </summary>
    public void IncrementBet(EventMessage mes)
    {
        int indexBet = System.Array.IndexOf<float>(bets_array, bet) + 1; 
        indexBet = indexBet >= bets_array.Length ? 0 : indexBet;
        bet = bets_array[indexBet];
    }

    /// <summary>
    /// Jumps both to their last steps; each property raises its own change event.
    /// </summary>
    public void SetMaxBet(EventMessage mes)
    {
        bet = bets_array[bets_array.Length - 1];
        lines = line_array[line_array.Length - 1];
    }

    /// <summary>
    /// Any remaining free spin allows a spin regardless of balance; otherwise the player needs bet
    /// times lines, for example 0.5 on 20 lines needs 10.
    /// </summary>
    public bool CanSpin()
    {
        if(free_spins > 0)
        {
            return true;
        }
        return Player.current.money1 >= m_bet * m_lines;
    }

    /// <summary>
    /// Clearing the previous result makes both coroutines wait for this spin's result;
    /// stop_reels_counter restarts at the reel count and OnReelStop counts it down.
    /// </summary>
    void OnSpin(EventMessage mes)
    {
        lockedReels.Clear();
        currentSpinResult = null;
        stop_reels_counter = reels.Length;
        StartCoroutine(WaitAndSendSpin());
        StartCoroutine(WaitAndCanStop());
    }

    /// <summary>
    /// Bet and lines are read after the 0.2 second delay, so a change made during the delay is what
    /// the server receives.
    /// </summary>
    IEnumerator WaitAndSendSpin()
    {
        yield return new WaitForSeconds(0.2f);
        
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        
        parameters.Add("game_id", SlotGame.current.game_id);
        parameters.Add("bet", SlotGame.current.bet);
        parameters.Add("lines", SlotGame.current.lines);
        
        GameServer.current.Request("games/spin", "POST", parameters, OnGetResultSpin);
     }

    /// <summary>
    /// CanStop comes no sooner than 0.6 seconds after the spin and not before a result exists,
    /// checked every 0.1 seconds; a failed request also stores a result, so the wait ends then too.
    /// </summary>
    IEnumerator WaitAndCanStop()
    {
        yield return new WaitForSeconds(0.6f);
        while (currentSpinResult == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        EventAggregator.CallEvent(ESlotEvent.SlotEventCanStop, null);
    }

    void OnGetResultSpin(RequestData result)
    {
        if(result.isSuccess)
        {
            currentSpinResult = new MessageSpinResult(result.Result);
            
            EventAggregator.CallEvent(ESlotEvent.SlotEventReceiveSpinResult, currentSpinResult);

            // Started by name so StopClick can stop it with StopCoroutine by name, the only way to
            // stop a coroutine started from a string.
            StartCoroutine("WaitAndStopReels");
      }
        else
        {
            // A failed spin has no result: the reels stop where they are, nothing staked or won.
            currentSpinResult = new MessageSpinResult(new JSON());
            StartCoroutine("WaitAndStopReels");
        }
    }

    /// <summary>
    /// After the mode's spin duration it sends a stop with no message, which StopClick treats as an
    /// automatic stop; the result is null here only when a newer spin cleared it during the wait,
    /// and then it waits for that spin's result.
    /// </summary>
    IEnumerator WaitAndStopReels()
    {
        yield return new WaitForSeconds(CurrentSpinMode.spinDuration);

        if(currentSpinResult != null)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, null);
        }
        else
        { 
            while(currentSpinResult == null)
            {
                yield return new WaitForSeconds(0.1f);
            }
            
            EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, null);
        }
    }

    /// <summary>
    /// Ignored until a result exists; stopping WaitAndStopReels keeps a manual stop from being
    /// followed by a second, automatic one.
    /// </summary>
    void StopClick(EventMessage mes)
    {

        if(currentSpinResult != null)
        {
            StopCoroutine("WaitAndStopReels");
            MessageStop mesStop = new MessageStop();
            mesStop.reels = currentSpinResult.winResult;
            
            // A message marks every reel as stopped by the button; the automatic stop passes null
            // and leaves the flag unchanged.
            if(mes != null)
            {    
                foreach (UIReel reel in reels)
                {
                    reel.stopScenario.byStopButton = true;
                }
            }

            EventAggregator.CallEvent(ESlotEvent.SlotEventStop, mesStop);
        }
    }

    int stop_reels_counter;
    /// <summary>
    /// Runs once per reel; the queue is filled only when every reel is back in EReelMode.none,
    /// regardless of the counter.
    /// </summary>
    void OnReelStop(EventMessage mes)
    {

        stop_reels_counter--;

        bool all_stops = true;

        for(int i = 0; i < reels.Length; i++)
        {
            if(reels[i].reelMode != EReelMode.none)
            {
                all_stops = false;
            }
        }

        // AllReelsStop listeners run before the queue is built and started.
        if(all_stops)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventAllReelsStop, currentSpinResult);

            FillQueueEvents();

            EventAggregator.ExecuteQueue();
        }

    }

    /// <summary>
    /// Handles SlotEventSkipWinAnimation by dropping all pending queued events.
    /// </summary>
    void StopEventQueue(EventMessage mes)
    {
        EventAggregator.ClearQueue();
    }

    MessageSpinResult currentSpinResult;

   /// <summary>
   /// Queues the result's sequence in a fixed order: win, shift commands, lines, big and mega win,
   /// commands, unlock, then the win combinations between loop markers; events without a message
   /// get 0.1 as their time, the others their playingTime.
   /// </summary>
   void FillQueueEvents()
    {
        EventAggregator.AddEventToQueue(ESlotEvent.SlotEventWin, currentSpinResult, 0.1f);
        
        foreach (EventInQueue ev in currentSpinResult.shiftCommands)
        {
            EventAggregator.AddEventToQueue(ev.eventType, ev.message, ev.message == null ? 0.1f : ev.message.playingTime);
        }

        // With no commands, CanSpin is queued early so spinning is allowed while lines and wins
        // still play; with commands it waits until after them.
        if(currentSpinResult.commands.Count == 0)
        {
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventCanSpin, null, 0.1f);
        }
        if (currentSpinResult.lines.Length > 0)
        {
            MessageShowLines mesShowLine = new MessageShowLines(currentSpinResult.lines);
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventShowLines, mesShowLine, mesShowLine.playingTime);
        }

        // Queued only when a window prefab is assigned, so there is no pause entry without a
        // window to show.
        if(currentSpinResult.big_win && big_win != null)
        {
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventBigWin, null, 0.1f);
            EventAggregator.AddEventToQueue(ESlotEvent.QueueEventPause, null, 0.1f);
        }
        
        if(currentSpinResult.mega_win && mega_win != null)
        {
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventMegaWin, null, 0.1f);
            EventAggregator.AddEventToQueue(ESlotEvent.QueueEventPause, null, 0.1f);
        }

        foreach (EventInQueue ev in currentSpinResult.commands)
        {
            EventAggregator.AddEventToQueue(ev.eventType, ev.message, ev.message == null ? 0.1f : ev.message.playingTime);
        }

        EventAggregator.AddEventToQueue(ESlotEvent.SlotEventUnlockButtons, null, 0.1f);

        if(currentSpinResult.commands.Count > 0)
        {    
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventCanSpin, null, 0.1f);
        }

        if(currentSpinResult.winCombinations.Count > 0)
        {
             EventAggregator.AddEventToQueue(ESlotEvent.QueueEventStartLoop, null, 0.1f);
        }

        // Each combination takes its line's colour and shows for its symbol's active time, or 2
        // seconds when the symbol is 0 or unknown.
        foreach(WinCombination cmb in currentSpinResult.winCombinations)
        {
            cmb.color = SlotLineController.GetLineColor(cmb.line_id);
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventShowWinCombination, new MessageWinCombination(cmb), cmb.GetCombinationTime()); 
        }

        if(currentSpinResult.winCombinations.Count > 0)
        {
            EventAggregator.AddEventToQueue(ESlotEvent.QueueEventFinishLoop, null, 0.1f);   
        }

        // During free spins the sequence is trimmed: CanSpin is removed if the mode forbids
        // spinning, unlock and loop markers are removed, and the spin button is locked.
        if(free_spins > 0)
        {
            if(!CurrentSpinMode.canSpin)
            {
                EventAggregator.RemoveEventFromQueue(ESlotEvent.SlotEventCanSpin);  
            }
            EventAggregator.RemoveEventFromQueue(ESlotEvent.SlotEventUnlockButtons);
            EventAggregator.RemoveEventFromQueue(ESlotEvent.QueueEventStartLoop);
            EventAggregator.RemoveEventFromQueue(ESlotEvent.QueueEventFinishLoop);
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventLockSpinButton, null, 0f);

            // Without wins a 0.5 second empty event keeps a gap before the next free spin starts.
            if(currentSpinResult.winCombinations.Count == 0)
            {
                EventAggregator.AddEventToQueue(ESlotEvent.QueueEventEmptyEvent, null, 0.5f);   
            }

            // The next spin covers only reels not locked, per GetReelsForSpin.
            MessageSpin spinMess = new MessageSpin(new int[]{});
            spinMess.reels = GetReelsForSpin();
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventSpin, spinMess, 0f);
            // Queued right after the spin, so the win display still pending from this result is
            // cleared once the next spin starts.
            EventAggregator.AddEventToQueue(ESlotEvent.SlotEventSkipWinAnimation, null, 0f);
        }
        
    }
    #region Messages from server

    /// <summary>
    /// A missing message is ignored, so the restart sent from OnGetGameState shows no label.
    /// </summary>
    void StartFreeSpins(EventMessage mes)
    {
        if(mes == null)
        {
            return;
        }

        StartCoroutine(WaitAndStartFreeSpins(mes));

    }

    /// <summary>
    /// Shows "+N FREE SPINS", growing to height 130 over 1 second, holds until 2.4 seconds, then
    /// fades for 0.5 seconds and is destroyed when the fade ends.
    /// </summary>
    IEnumerator WaitAndStartFreeSpins(EventMessage mes)
    {
        MessageStartFreeSpins msfs = (MessageStartFreeSpins)mes;
        
        UILabel freeLabel = NGUITools.AddChild<UILabel>(this.gameObject);
        freeLabel.trueTypeFont = Game.current.def_font;
        freeLabel.fontSize = 140;
        freeLabel.depth = 4;
        freeLabel.applyGradient = false;
        freeLabel.effectStyle = UILabel.Effect.Outline;
        freeLabel.effectColor = Color.black;
        freeLabel.effectDistance = new Vector2(2, 2);
        freeLabel.SetDimensions(1200, 0);
        
        freeLabel.text = "+" + msfs.free_spins_count + " FREE SPINS";
        freeLabel.color = Color.white;

        TweenHeight.Begin(freeLabel, 1f, 130).method = UITweener.Method.BounceIn;

        yield return new WaitForSeconds(2.4f);
        
        TweenAlpha.Begin(freeLabel.gameObject, 0.5f, 0f);
         Destroy(freeLabel.gameObject, 0.5f);
    }
    
    public Sprite shadowSprite;

    void HightLightFreespins(EventMessage mes)
    {
         
        StartCoroutine(StartHilightFreeSpins());

    }

    /// <summary>
    /// Fades a black overlay to alpha 0.8 over 0.5 seconds and removes it at 5 seconds without
    /// fading; each highlight event adds its own overlay.
    /// </summary>
    IEnumerator StartHilightFreeSpins()
    {
       
        SpriteRenderer shadow = NGUITools.AddChild<SpriteRenderer>(this.gameObject);
        shadow.sprite = shadowSprite;
        shadow.sortingOrder = -5;
        shadow.transform.localScale = new Vector3(128, 66, 1);
        shadow.transform.localPosition = new Vector3(0, 18, 1);
        shadow.color = new Color(0,0,0,0);
        TweenAlphaSprite.Begin(shadow.gameObject, 0.5f, 0.8f);

        yield return new WaitForSeconds(5);

        Destroy(shadow.gameObject);
    }

    public GameObject bonus_game;

    public GameObject bonus_anim;

    public GameObject pay_table;
    
    void StartBonusGame(EventMessage mes)
    {
        StartCoroutine(WaitAndStartBonusGame(mes));
    }



    /// <summary>
    /// Without bonus_anim nothing is created, the bonus game included; otherwise the animation
    /// plays for 3 seconds before the bonus game replaces it.
    /// </summary>
    IEnumerator WaitAndStartBonusGame(EventMessage mes)
    {
        if(bonus_anim == null)
        {
            yield break;
        }

        GameObject go_anim = Object.Instantiate(bonus_anim) as GameObject;

        go_anim.transform.localScale = Vector3.one;
        go_anim.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(3f);

        Destroy(go_anim);

        GameObject go = Object.Instantiate(bonus_game) as GameObject;

        go.transform.parent = this.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        MessageStartBonusGame msbg = (MessageStartBonusGame)mes;

        // SendMessage calls InitBonusGame on the new object's components; the message must be a
        // MessageStartBonusGame or the cast above throws.
        go.SendMessage("InitBonusGame", msbg.jsonBonusGameData);
    }

    /// <summary>
    /// Sends the player's choice; on success the player is updated and the state reloaded, while a
    /// failed request leaves everything as it was.
    /// </summary>
    void FinishBonusGame(EventMessage mes)
    {
 
        MessageFinishBonusGame mfbg = (MessageFinishBonusGame)mes;

        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {{"game_id", SlotGame.current.game_id}, 
         {"choice", mfbg.selected_id}};
        
        GameServer.current.Request("games/bonus_choice", "POST", parameters,
                                        (RequestData result) =>
                                        {
                                            if(result.isSuccess)
                                            {
                                                JSON json = result.Result;

                                                if(json.fields.ContainsKey("player"))
                                                {
                                                    Player.UpdatePlayer(json.ToJSON("player"));
                                                }
                                                GetGameState();
                                            }
                                        });
    }

    public GameObject big_win;
    public GameObject mega_win;

    /// <summary>
    /// The prefab must carry a BigMegaWinWindow on its root or a child, since Init is called on
    /// whatever is found.
    /// </summary>
    void OnBigWin(EventMessage mes)
    {
        if(big_win == null)
        {
            return;
        }

        GameObject go = Object.Instantiate(big_win) as GameObject;

        BigMegaWinWindow bmw = go.GetComponent<BigMegaWinWindow>();

        if(bmw == null)
        {
            bmw = go.GetComponentInChildren<BigMegaWinWindow>();
        }

        bmw.Init(currentSpinResult.total_win);

        go.transform.parent = this.transform;        
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Same as OnBigWin with the mega win prefab.
    /// </summary>
    void OnMegaWin(EventMessage mes)
    {
        if(mega_win == null)
        {
            return;
        }

        GameObject go = Object.Instantiate(mega_win) as GameObject;

                BigMegaWinWindow bmw = go.GetComponent<BigMegaWinWindow>();

        if(bmw == null)
        {
            bmw = go.GetComponentInChildren<BigMegaWinWindow>();
        }

        bmw.Init(currentSpinResult.total_win);

        go.transform.parent = this.transform;        
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    #endregion Messages from server

    /// <summary>
    /// Reels are advanced from here with the smoothed frame time, all with the same step and in
    /// array order.
    /// </summary>
    void LateUpdate()
    {
        float deltaTime = Time.smoothDeltaTime;
        for(int i = 0; i < reels.Length; i++)
        {
           reels[i].MLateUpdate(deltaTime);
        }
    }

#region Locked reels
    /// <summary>
    /// Replaced by each lock event and cleared at the start of every spin.
    /// </summary>
    List<int> lockedReels = new List<int>();

    /// <summary>
    /// Each locked id is used as an index into reels, while GetReelsForSpin compares it with each
    /// reel's id, so the two agree only when ids match array positions.
    /// </summary>
    void LockReelsForNextSpin(EventMessage mes)
    {
        lockedReels = ((MessageLockReels)mes).lockedReels;
        foreach(int id in lockedReels)
        {
            reels[id].AnimateSymbolWhileReelIsLocked(0);
        }
    }

    public bool ReelIsLocked(int reel_id)
    {
        return lockedReels.Contains(reel_id);
    }

    /// <summary>
    /// Returns unlocked reel ids in array order, for example ids 0 to 4 with 1 and 3 locked give
    /// [0, 2, 4].
    /// </summary>
    public List<int> GetReelsForSpin()
    {
        List<int> reelsList = new List<int>();
        for(int i = 0; i < reels.Length; i++)
        {
            if(!lockedReels.Contains(reels[i].id))
            {
                reelsList.Add(reels[i].id);
            }
        }

        return reelsList;
    }
#endregion Locked reels
}
