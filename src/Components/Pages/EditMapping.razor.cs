/*
 * Renders a modal dialog where the user picks a new single character for one controller key, and
 * returns that character to whoever opened the modal. On initialization, the current MappedValue
 * decides whether a free-text input or a select of special options is shown. After that, the
 * checkbox bound to UseSpecialChar switches between the two controls on each render. Edits from
 * either control overwrite MappedValue, and the text path also sets IsValid, which drives the
 * error styling. Submit closes the modal with MappedValue as an Ok result, while the header close
 * button and Cancel cancel it.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ControllerKeyMapper.Components.Pages
{
    public class EditMapping : ComponentBase
    {
        /// <summary>
        /// Starts true so no error shows at first; only ChangeNormalKey changes it, and it feeds
        /// both aria-invalid on the text input and the hidden class on the helper text.
        /// </summary>
        public bool IsValid = true;

        [CascadingParameter]
        BlazoredModalInstance BlazoredModal { get; set; }

        [Parameter]
        public string? ControllerKeyName { get; set; }

        [Parameter] 
        public char MappedValue { get; set; }
        /// <summary>
        /// Not a parameter: OnInitializedAsync sets it from MappedValue, and afterwards the
        /// checkbox binder sets it.
        /// </summary>
        public bool UseSpecialChar { get; set; }

        /// <summary>
        /// Builds the markup by hand; each sequence number is tied to one position in this method
        /// so the renderer can diff renders, and the option loop reuses 37 to 39 for every option.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "dialog");
            builder.AddAttribute(1, "open", "true");
            builder.AddAttribute(2, "id", "mapping-dialog");
            builder.OpenElement(3, "article");

            builder.OpenElement(4, "header");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(7, "aria-label", "Close");
            builder.AddAttribute(8, "rel", "prev");
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n            ");
            builder.AddMarkupContent(10, "<p><strong>\r\n                    Edit Key Map\r\n                </strong></p>");
            builder.CloseElement();

            builder.AddMarkupContent(11, "\r\n        ");
            builder.AddMarkupContent(12, "<p>\r\n            Specify your new mapping below:\r\n        </p>\r\n        ");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "grid");

            builder.OpenElement(15, "input");
            builder.AddAttribute(16, "type", "text");
            builder.AddAttribute(17, "name", "mapped-char");
            builder.AddAttribute(18, "placeholder", "Character To Map");
            builder.AddAttribute(19, "aria-label", "controller key name");
            // The key name is display-only, so the user cannot change which key is being edited.
            builder.AddAttribute(20, "readonly");
            builder.AddAttribute(21, "value", BindConverter.FormatValue(ControllerKeyName));
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, newValue => ControllerKeyName = newValue, ControllerKeyName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // When UseSpecialChar flips, the element in this slot is swapped on the next render,
            // so ticking the checkbox alone changes which control is shown.
            if (!UseSpecialChar)
            {
                builder.OpenElement(23, "input");
                builder.AddAttribute(24, "type", "text");
                builder.AddAttribute(25, "name", "mapped-char");
                builder.AddAttribute(26, "placeholder", "Character To Map");
                builder.AddAttribute(27, "aria-describedby", "invalid-helper");
                builder.AddAttribute(28, "aria-invalid", IsValid ? "" : "true");
                builder.AddAttribute(29, "aria-label", "mapped char");
                builder.AddAttribute(30, "value", MappedValue);
                // Passes the raw text, which may be null, to ChangeNormalKey for validation.
                builder.AddAttribute(31, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => ChangeNormalKey(args?.Value?.ToString())));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(32, "select");
                builder.AddAttribute(33, "value", MappedValue);
                builder.AddAttribute(34, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => ChangeSpecialKey(args.Value)));
                builder.AddAttribute(35, "aria-label", "Select Mapped Value");
                builder.AddAttribute(36, "required");
                // Each option shows its key as text, while its value is what the select reports
                // back to ChangeSpecialKey.
                foreach (var option in SpecialOptionList.Options)
                {
                    builder.OpenElement(37, "option");
                    builder.AddAttribute(38, "value", option.Value);
                    builder.AddContent(39, option.Key);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.AddMarkupContent(40, "\r\n        ");
            builder.OpenElement(41, "small");
            // The helper text is visible only while the last typed entry was rejected.
            builder.AddAttribute(42, "class", IsValid ? "hidden" : "");
            builder.AddAttribute(43, "id", "invalid-helper");
            builder.AddContent(44, "Single Characters Only!");
            builder.CloseElement();

            builder.AddMarkupContent(45, "\r\n\r\n        ");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "grid");
            builder.OpenElement(48, "fieldset");
            builder.OpenElement(49, "input");
            builder.AddAttribute(50, "type", "checkbox");
            builder.AddAttribute(51, "id", "special-char");
            builder.AddAttribute(52, "name", "special-char");
            builder.AddAttribute(53, "checked", UseSpecialChar);
            builder.AddAttribute(54, "value", BindConverter.FormatValue(UseSpecialChar));
            builder.AddAttribute(55, "onchange", EventCallback.Factory.CreateBinder(this, newValue => UseSpecialChar = newValue, UseSpecialChar));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(56, "\r\n                ");
            builder.AddMarkupContent(57, "<label htmlFor=\"special-char\">Use Special Characters</label>");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(58, "\r\n        ");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "grid");
            builder.OpenElement(61, "button");
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveMapping));
            builder.AddContent(63, "Submit");
            builder.CloseElement();
            builder.AddMarkupContent(64, "\r\n            ");
            builder.OpenElement(65, "button");
            builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddContent(67, "Cancel");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Picks the starting control: characters with a code of 32 or below, such as space (32) or
        /// tab (9), start in the select, while 'a' (97) starts in the text input.
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            if (MappedValue <= 32)
            {
                UseSpecialChar = true;
            }
            else
            {
                UseSpecialChar = false;
            }
            
            return base.OnInitializedAsync();
        }
        
        private void ChangeSpecialKey(object value)
        {
            if (value != null)
            {
                // Keeps only the first character of the selected value's string form; a null value
                // leaves MappedValue unchanged.
                MappedValue = value.ToString()![0];
            }
        }

        private void ChangeNormalKey(string? value)
        {
            // Only a one-character entry is accepted. Typing "ab" or clearing the box marks the
            // input invalid and leaves MappedValue at its previous character, so Submit still
            // returns that earlier value.
            if (string.IsNullOrEmpty(value) || value.Length > 1)
            {
                IsValid = false;
            }
            else
            {
                MappedValue = value[0];
                IsValid = true;
            }
            StateHasChanged();
        }
        
        private async Task SaveMapping()
        {
            // The caller reads the result data back as a char.
            await BlazoredModal.CloseAsync(ModalResult.Ok(MappedValue));
        }
        private async Task Cancel()
        {
            // A cancelled result is not Confirmed, so the caller leaves the stored mapping as it
            // was.
            await BlazoredModal.CancelAsync();
        }
    }
}
