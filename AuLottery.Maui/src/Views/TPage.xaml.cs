/*
 * Code-behind for a MAUI content page; its constructor only builds the XAML-defined layout.
 */
using Microsoft.Maui.Platform;

namespace AuLottery.Maui.Views;

public partial class TPage : ContentPage
{
	public TPage()
	{
		InitializeComponent();
	}
}
