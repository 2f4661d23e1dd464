/*
 * Builds the client's view of one spin from the server's JSON: player state, reel symbols, wins,
 * queued follow-up commands and per-reel stop scenarios. The constructor parses each section only
 * when its key is present. It builds stop scenarios last, because anticipation reads the raw reel
 * ids that ParseReelsResult keeps. Construction also changes shared game state: game state is
 * pushed into SlotGame.current, its reels receive new stop scenarios, and a LockReel command is
 * raised immediately.
 */
using System.Collections.Generic;
using System;
using System.Linq;
//MessageSpinResult
public class MessageSpinResult : EventMessage
{
	public Dictionary<int, List<SymbolInfo>> winResult = new Dictionary<int, List<SymbolInfo>>();
	/// <summary>
	/// Raw symbol ids per reel as sent; it starts empty, so anticipation does nothing when "reels"
	/// is absent.
	/// </summary>
	private int[][] winResultInt = new int[0][];
    public int[] lines = new int[0];
	public float total_win;
	
	public List<WinCombination> winCombinations = new List<WinCombination>();

	public List<EventInQueue> commands = new List<EventInQueue>();

	/// <summary>
	/// ShiftReel commands land here instead of in commands, which keeps server order.
	/// </summary>
	public List<EventInQueue> shiftCommands = new List<EventInQueue>();
    public Dictionary<int, ReelStopScenario> reelStopScenarios = new Dictionary<int, ReelStopScenario>();
	public PlayerState playerState;
	public int add_exp;
    public float sub_money1;
	public bool big_win;
    public bool mega_win;

	public MessageSpinResult(JSON jsonData):base()
	{
		if(jsonData.fields.ContainsKey("player"))
		{
			playerState = new PlayerState(jsonData.ToJSON("player"));
		}
		if(jsonData.fields.ContainsKey("state"))
		{
			JSON state = jsonData.ToJSON("state");
			// Applied to the shared game as a side effect of constructing this message.
			SlotGame.current.ParseGameState(state);
		}
		if(jsonData.fields.ContainsKey("reels"))
		{
			ParseReelsResult(jsonData.ToJSON("reels"));
		}
		if(jsonData.fields.ContainsKey("win"))
		{
			ParseWinResult(jsonData.ToJSON("win"));
		}
		if(jsonData.fields.ContainsKey("commands"))
		{
			ParseCommands(jsonData);
		}
		add_exp = jsonData.ToInt ("add_exp");
        sub_money1 = jsonData.ToFloat("sub_money1");
		big_win = jsonData.ToBoolean ("big_win");
        mega_win = jsonData.ToBoolean("mega_win");
		// This runs even when "reels" was absent; then the reels stop where they are.
		BuildReelsStopScenario();
	}

	/// <summary>
	/// Parses the reels result.
	/// </summary>
	/// <param name="json">Json.</param>
	private void ParseReelsResult(JSON json)
	{
		// Keys are reel indexes in array order; for example, values [[3,1,4],[2,2,5]] gives reel 0
		// the symbols with ids 3, 1, 4 and reel 1 the ids 2, 2, 5.
		winResult = new Dictionary<int, List<SymbolInfo>>();
		winResultInt = json.ToArray<int[]> ("values");
		for (int i=0; i<winResultInt.Length; ++i)
		{
			List<SymbolInfo> reelSymbols = new List<SymbolInfo>();
			for (int j=0; j<winResultInt[i].Length; ++j)
			{
				reelSymbols.Add(SlotGame.current.symbols[winResultInt[i][j]]);
			}
			winResult.Add (i, reelSymbols);
		}
	}

	/// <summary>
	/// Parses the win result.
	/// </summary>
	/// <param name="json">Json.</param>
	private void ParseWinResult(JSON json)
	{
		total_win = json.ToFloat ("total");
		JSON[] listResult = json.ToArray<JSON>("list");
		List<int> linesList = new List<int>();
		for (int i=0; i<listResult.Length; ++i)
		{
			if (listResult[i].fields.ContainsKey("line"))
				linesList.Add(listResult[i].ToInt("line"));
			winCombinations.Add(new WinCombination(listResult[i]));
		}
		lines = linesList.ToArray ();
	}

	/// <summary>
	/// Parses the commands.
	/// </summary>
	/// <param name="json">Json.</param>
	private void ParseCommands(JSON json)
	{
		// Receives the whole spin JSON and reads its "commands" array itself.
		commands = new List<EventInQueue>();
		shiftCommands = new List<EventInQueue>();

		JSON[] commandsJSON = json.ToArray<JSON>("commands");

		MessageStartBonusGame bonusGame = null;
		MessageGameAvailable gameAvailable = null;

		for (int i=0; i<commandsJSON.Length; i++)
		{
			string cmdName = commandsJSON[i].ToString("name");
			// Unknown names are skipped. Each window-type command is followed by a QueueEventPause
			// entry, while HighlightSymbols, StartFreeSpins and LockReel get none.
			switch (cmdName)
			{
			case "HighlightSymbols":
				commands.Add(CreateCommand(ESlotEvent.SlotEventHighlightSymbols, new MessageHightLightSymbols(commandsJSON[i])));
				break;
			case "StartBonusGame":
				bonusGame = new MessageStartBonusGame(commandsJSON[i]);
				commands.Add(CreateCommand(ESlotEvent.SlotEventStartBonusGame, bonusGame ));
				commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
				break;
			case "StartFreeSpins":
				commands.Add(CreateCommand(ESlotEvent.SlotEventStartFreeSpins, new MessageStartFreeSpins(commandsJSON[i])));
				break;
			case "ShowPromotionWindow":
				MessageShowPromotion promotion = new MessageShowPromotion(commandsJSON[i]);
				promotion.playingTime = 0.01f;
				commands.Add(CreateCommand(ESlotEvent.SlotEventShowPromotion, promotion));
				commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
				break;
			case "ShowFreeSpinsWin":
				commands.Add(CreateCommand(ESlotEvent.SlotEventShowFreeSpinsWin, new MessageFreeSpinsResult(commandsJSON[i])));
				commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
				break;
			case "ShowLevelUpBonus":
				commands.Add(CreateCommand(ESlotEvent.SlotEventShowLevelUpWin, new MessageLevelUpWindow(commandsJSON[i])));
				commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
				break;
			case "NewGameAvailable":
				gameAvailable = new MessageGameAvailable(commandsJSON[i]);
				commands.Add(CreateCommand(ESlotEvent.SlotEventShowGameAvailableWin, gameAvailable ));
				commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
				break;
			case "ShowRateUs":
				commands.Add(CreateCommand(ESlotEvent.SlotEventShowRateUsWin, null) );
				commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
				break;
			case "LockReel":
				var lockMessage = new MessageLockReels(commandsJSON[i]);
				// Raised at once, during parsing, and also queued for later.
				EventAggregator.CallEvent(ESlotEvent.SlotEventLockReels, lockMessage);
				commands.Add(CreateCommand(ESlotEvent.SlotEventLockReels , lockMessage));
				break;
			case "ShiftReel":
				MessageShiftReel shiftMessage = new MessageShiftReel(commandsJSON[i]);
				shiftCommands.Add(CreateCommand(ESlotEvent.SlotEventShiftReel, shiftMessage));
				break;
			}
		}

		// Checked after the loop, so a bonus game anywhere in the list, before or after, sets
		// canPlayNow to false.
		if (gameAvailable != null && bonusGame != null) gameAvailable.canPlayNow = false;
	}

	private EventInQueue CreateCommand(ESlotEvent eventType, EventMessage mes)
	{
		// Every queued event gets the same time of 0.1.
		return new EventInQueue(){eventType = eventType, message = mes, time = 0.1f};
	}


	private void BuildReelsStopScenario()
	{
		// Every reel gets a fresh stop scenario, which replaces the one the reel had before, also
		// when the result holds no symbols for it.
		for(int reel_id = 0; reel_id < SlotGame.current.reels.Length; reel_id++)
		{
			// Loops over the game's reels rather than the result's, so reels without result data
			// still get a plain scenario.
			ReelStopScenario reelStopScenario = new ReelStopScenario(reel_id);

            reelStopScenarios.Add(reel_id, reelStopScenario);
            
			SlotGame.current.reels[reel_id].stopScenario = reelStopScenario;
		}

		/*	ANTICIPATION	*/
		if(SlotGame.CurrentSpinMode.useAnticipation)
		{
            var anticipationReels = SlotGame.CurrentAnticipation.anticipationReels;
            var symbols_ids       = SlotGame.CurrentAnticipation.anticipationSymbols;
            var symbols_count     = SlotGame.CurrentAnticipation.symbolsCount;
            List<int> win_symbols = new List<int>();
			// Symbols are counted across reels from left to right. When a symbol reaches
			// symbols_count, for example 2 of 3 on reels 0 and 1, the later reels get
			// anticipation. Reels missing from the result count no symbols.
			for(int i=0; i < anticipationReels.Length && i < winResultInt.Length; i++)
			{  
				win_symbols.AddRange(winResultInt[i].Where(symb=>symbols_ids.Contains(symb)));
				// counter is the number of distinct anticipation ids counted at least
				// symbols_count times so far; once one qualifies, each later reel in the loop
				// calls BuildAnticipation again with its own index.
				int counter = win_symbols.GroupBy(x=>x).Where(x=>( x.Count()>=symbols_count )).Count();
				if(counter>0)
				{
					// Only the qualifying symbol ids are marked; win_symbols keeps every count for
					// the later reels.
					BuildAnticipation(i, win_symbols.GroupBy(x=>x).
						Where(x=>( x.Count()>=symbols_count ))
						.Select(x=>x.Key).ToList());
				}
			}

		}
	}

	private void BuildAnticipation(int reel_id_start, List<int> symbols_ids)
	{
		// GetUpperBound(0) is the last result reel index; for example, with 5 reels a start at 4
		// leaves no later reel, so nothing changes.
		if(reel_id_start == winResultInt.GetUpperBound(0))
			return;
		
        // Reels after the start get the anticipation timing, bounce and speed; reels up to the
        // start get only the active symbols and the flag. A later call with a higher start
        // overwrites activateSymbols but leaves the earlier reels' timing in place.
        for (int i = 0; i <= winResultInt.GetUpperBound(0); i++)
        {
            if (i > reel_id_start)
            {
                SlotGame.current.reels[i].stopScenario.addTimeRotation = SlotGame.CurrentAnticipation.addTimeRotation;
                SlotGame.current.reels[i].stopScenario.SetBounceDuration(SlotGame.CurrentAnticipation.bounceDuration);
                SlotGame.current.reels[i].stopScenario.SetBounceImpositionPxl(SlotGame.CurrentAnticipation.bounceImpositionPxl);
                SlotGame.current.reels[i].stopScenario.reelSpeed = SlotGame.CurrentAnticipation.reelSpeed;
                SlotGame.current.reels[i].stopScenario.activateSymbols = symbols_ids.ToArray();
                SlotGame.current.reels[i].stopScenario.anticipationActive = true;
            }
            else
            {
                SlotGame.current.reels[i].stopScenario.activateSymbols = symbols_ids.ToArray();
                SlotGame.current.reels[i].stopScenario.anticipationActive = true;
            }
        }
	}

}
