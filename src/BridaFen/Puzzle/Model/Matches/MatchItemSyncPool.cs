using BridaFen.Common.ObjectPool.Sync;

namespace BridaFen.Puzzle.Model.Matches
{
	/// <summary>
	/// Pool of MatchItems for the match processors. Items are cleared when handed out, so one
	/// returned with pieces still in it comes back empty.
	/// </summary>
	public class MatchItemSyncPool : SyncObjectPool<MatchItem>
	{
		protected override MatchItem createObject()
		{
			return new MatchItem();
		}

		protected override void processAskedObject( MatchItem asked )
		{
			asked.Clear();
		}
	}
}
