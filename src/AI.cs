/*
 * A player of the match played by the computer; the chair in ChairID hosts it.
 */
public class AI : PlayerBase
{
}
