/*
 * Holds one winning combination parsed from a spin result and gives its display time.
 */
using UnityEngine;

public class WinCombination
{
    public float win_sum;
    public int win_symbol;

    public int line_id = -1;
    public int multiplier;
    public int[][] win_symbols;

    public Color color = Color.white;

    public WinCombination(JSON json)
    {
        // A combination without a line keeps -1.
        line_id = json.fields.ContainsKey("line") ? json.ToInt("line") : -1;
        win_sum = json.ToFloat("win");
        win_symbol = json.ToInt("symbol");
        win_symbols = json.ToArray<int[]>("pos");
        multiplier = json.ToInt("multiplier");
    }

    /// <summary>
    /// Returns 2 seconds for symbol 0 or an id missing from symbols, otherwise that symbol's
    /// activeTime.
    /// </summary>
    public float GetCombinationTime()
    {
        if(win_symbol == 0)
        {
            return 2f;     
        }
        if(!SlotGame.current.symbols.ContainsKey(win_symbol))
        {
            return 2f;    
        }
        return SlotGame.current.symbols[win_symbol].activeTime;
    }
}
