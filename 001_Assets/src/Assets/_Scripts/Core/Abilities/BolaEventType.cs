// What happened to a bola: the girl starts her throw (Launch), the bola leaves her hand (Throw),
// it strikes something (Hit) or it is gone (Destroy).
public enum BolaEventType
{
	Launch,
	Throw,
	Hit,
	Destroy,
}
