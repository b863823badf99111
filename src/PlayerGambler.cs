/*
 * Holds an id, two int totals set to 0 and a ready empty int list.
 */
using System.Collections.Generic;
public class PlayerGambler {
    public string id;
    public int    totBet = 0;
    public int    totResult = 0;
    public List<int> listBet = new List<int>();
	
    public PlayerGambler() {}
}
