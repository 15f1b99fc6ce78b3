/*
 * Sorts puzzle piece kinds into groups by plain switch membership (tokens, stone tokens, gold
 * tokens and scrolls) and looks up the visual effect id that the game data model stores for a
 * piece kind. The match processors use the scroll and stone-token checks to break runs, and
 * BBPiecePack uses the special-piece check to track special kinds.
 */
using GameDataModel;
using GameDataModel.Models;

public class BBPieceTypeHandler
{	
	public static bool IsTokenPiece(BBPieceType type)
	{
		switch( type )
		{
			case BBPieceType.TokenWarrior:
			case BBPieceType.TokenWizard:
			case BBPieceType.TokenRanger:
			case BBPieceType.TokenRogue:
			case BBPieceType.TokenGuardian:
				return true;
		}
		return false;
	}
	public static bool IsStoneTokenPiece(BBPieceType type)
	{
		switch( type )
		{
			case BBPieceType.StoneTokenWarrior:
			case BBPieceType.StoneTokenWizard:
			case BBPieceType.StoneTokenRanger:
			case BBPieceType.StoneTokenRogue:
			case BBPieceType.StoneTokenGuardian:
				return true;
		}
		return false;
	}
	public static bool IsGoldTokenPiece(BBPieceType type)
	{
		switch( type )
		{
			case BBPieceType.GoldTokenWarrior:
			case BBPieceType.GoldTokenWizard:
			case BBPieceType.GoldTokenRanger:
			case BBPieceType.GoldTokenRogue:
			case BBPieceType.GoldTokenGuardian:
				return true;
		}
		return false;
	}

	public static bool IsScrollPiece( BBPieceType type )
	{
		switch( type )
		{
			case BBPieceType.ScrollVerticalLineDestroyer:
			case BBPieceType.ScrollHorizontalLineDestroyer:
			case BBPieceType.ScrollHVLineDestroyer:
			case BBPieceType.ScrollExplosive:
			case BBPieceType.ScrollPrism:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Accepts the same five scroll kinds as IsScrollPiece, so the two methods currently give the
	/// same answer for every input.
	/// </summary>
	public static bool IsSpecialPiece( BBPieceType type )
	{
		switch( type )
		{
			case BBPieceType.ScrollVerticalLineDestroyer:
			case BBPieceType.ScrollHorizontalLineDestroyer:
			case BBPieceType.ScrollHVLineDestroyer:
			case BBPieceType.ScrollExplosive:
			case BBPieceType.ScrollPrism:
				return true;
		}
		return false;
	}

	public static string TransformPieceIntoVFXName( BBPieceType type )
	{
		// The model is looked up by the enum's integer value; when the model or its TargetVFX is
		// null, a warning is logged and an empty string is returned.
		GamePuzzlePieceModel gamePuzzlePiece = GameDataModelController.PuzzlePiece.GetModel ((int)type);
		if (gamePuzzlePiece != null && gamePuzzlePiece.TargetVFX != null) {
			return gamePuzzlePiece.TargetVFX.Id;
		}
		Log.WarningNoTrace( ">>>BBPieceTypeHandler.TransformPieceIntoVFXName:: Non Matched VFX with Piece {0}", new object[]{ type});
		return string.Empty;
	}
}
