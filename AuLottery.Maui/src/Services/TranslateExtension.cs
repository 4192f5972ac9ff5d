/*
 * XAML markup extension that turns a resource key into a one-way indexer binding, "[key]", on the
 * shared LocalizationResourceManager instance. ContentProperty lets the key be written without
 * naming Text.
 */
namespace AuLottery.Maui.Services
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }
        public string StringFormat { get; set; }
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            binding.Path = $"[{Text}]";
            binding.Source = LocalizationResourceManager.Instance;
            binding.StringFormat = StringFormat;
            return binding;
        }
    }
}
