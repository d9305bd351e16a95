/*
 * A Prize limited to a range of ranking positions, read from the same dictionary after the base
 * class parses the envelopes.
 */
using System.Collections.Generic;
using System;

public class RankingPrize : Prize {
	public int PositionMin { get; set; }
	public int PositionMax { get; set; }

	public RankingPrize(Dictionary<string, object> prizeInfo) : base(prizeInfo) {
		PositionMin = Convert.ToInt32(prizeInfo["positionMin"]);
		PositionMax = Convert.ToInt32(prizeInfo["positionMax"]);
	}
}
