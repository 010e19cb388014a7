/*
 * Pairs a fusion with the card it yields, carried together as one grid entry.
 */
using DorvaDex.Data;

public class FusionCardPair : DataObject
{
	public readonly ServiceCardData Card;
	public readonly ServiceFusionData Fusion;

	public FusionCardPair(ServiceCardData card, ServiceFusionData fusion)
	{
		Card = card;
		Fusion = fusion;
	}
}
