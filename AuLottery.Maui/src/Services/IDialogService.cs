/*
 * Async contract for showing a titled message dialog with one dismiss button.
 */
namespace AuLottery.Maui.Services;

public interface IDialogService
{
    Task ShowDialogAsync(string title, string message, string cancel);
}
