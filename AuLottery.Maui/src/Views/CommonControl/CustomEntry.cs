/*
 * Entry subclass whose empty constructor adds nothing beyond Entry.
 */
namespace AuLottery.Maui.Views.CommonControl;

public class CustomEntry : Entry
{
	public CustomEntry()
	{
	}
}
