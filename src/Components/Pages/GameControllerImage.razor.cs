/*
 * Shows the controller picture with one clickable, absolutely placed button for each entry in
 * ButtonImageList.Buttons. A click looks up the key's current character in KeyMapService and opens
 * EditMapping as a modal with that character and the button's tooltip, then awaits the result.
 * Only a confirmed result is written back through AddKeyMap, followed by a re-render.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using ControllerKeyMapper.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace ControllerKeyMapper.Components.Pages
{
    public class GameControllerImage : ComponentBase
    {
        [CascadingParameter]
        public IModalService Modal { get; set; }
        [Inject]
        private IImageInteractionService ImageInteractionService { get; set; }
        [Inject] 
        private IJSRuntime JsRuntime { get; set; }
        [Inject]
        private IKeyMapService KeyMapService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "controller-wrapper");
            builder.AddMarkupContent(2, "<img id=\"controller-image\" src=\"/img/btnImg.png\">");
            foreach (var button in ButtonImageList.Buttons)
            {
                builder.OpenElement(3, "button");
                builder.AddAttribute(4, "title", button.Value.Tooltip);
                builder.AddAttribute(5, "class", GetButtonClass(button.Value));
                builder.AddAttribute(6, "style", GetButtonPosition(button.Value));
                // The lambda captures this iteration's button, so each button opens the modal for
                // its own key.
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenModal(button.Key, button.Value.Tooltip)));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        
        private async Task ShowEditModal(string key, string displayName, char value)
        {
            var parameters = new ModalParameters();
            // Parameter names come from nameof so they match EditMapping's parameter properties.
            parameters.Add(nameof(EditMapping.ControllerKeyName), displayName);
            parameters.Add(nameof(EditMapping.MappedValue),value);
            var result = await Modal.Show<EditMapping>(parameters).Result;

            if (result.Confirmed)
            {
                // EditMapping closes with its MappedValue as the data, so the cast to char holds
                // for a confirmed result.
                KeyMapService.AddKeyMap(key, (char)result.Data);
                StateHasChanged();
            }
        }
        
        public async Task OpenModal(string keyName, string displayName)
        {
            // A key missing from the map throws instead of opening the dialog with no value.
            if (KeyMapService.KeyMapForController.TryGetValue(keyName, out char value))
            {
                await ShowEditModal(keyName, displayName, value);
            }
            else
            {
                throw new Exception("No Keymap Found for "+keyName+"!");
            }
        }
        
        private string GetButtonClass(ButtonImageBounds buttonImageBounds)
        {
            return $"controller-button {(buttonImageBounds.IsCircle ? "circle-button" : string.Empty)}";
        }

        private string GetButtonPosition(ButtonImageBounds buttonImageBounds)
        {
            // Left and top are scaled by 100, while width and height are used as given; a
            // LeftPercentage of 0.25 becomes left:25%.
            var leftPercentage = buttonImageBounds.LeftPercentage * 100;
            var topPercentage = buttonImageBounds.TopPercentage * 100;
            var height = buttonImageBounds.HeightPercentage;
            var width = buttonImageBounds.WidthPercentage;
            
            return $"left:{leftPercentage}%;\r\n                top: {topPercentage}%;\r\n                width: {width}%;\r\n                height: {height}%;";
        }
    }
}
