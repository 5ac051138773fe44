// Stand-in for the Blazored.Modal package, which no registry here serves. Written from the app's
// calls alone: CascadingBlazoredModal cascades an IModalService to the pages and shows each
// component that Show<T> opens, with its parameters, inside a cascading BlazoredModalInstance whose
// CloseAsync and CancelAsync take it off the page and complete that reference's Result.
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.Modal
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredModal(this IServiceCollection services)
        {
            return services.AddScoped<IModalService, ModalService>();
        }
    }

    public class ModalParameters
    {
        internal Dictionary<string, object?> Values { get; } = [];

        public void Add(string parameterName, object? value)
        {
            Values[parameterName] = value;
        }
    }

    /// <summary>
    /// Cascaded to the component shown in a modal, so that it can close itself.
    /// </summary>
    public class BlazoredModalInstance
    {
        readonly ModalService service;
        readonly ModalReference reference;

        internal BlazoredModalInstance(ModalService service, ModalReference reference)
        {
            this.service = service;
            this.reference = reference;
        }

        public Task CloseAsync(ModalResult modalResult)
        {
            service.Close(reference, modalResult);
            return Task.CompletedTask;
        }

        public Task CancelAsync()
        {
            return CloseAsync(new ModalResult(false, null));
        }
    }

    /// <summary>
    /// Wraps its ChildContent, cascading the modal service to it, and renders the open modals after it.
    /// </summary>
    public class CascadingBlazoredModal : ComponentBase, IDisposable
    {
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Inject]
        IModalService Modal { get; set; } = default!;

        ModalService Service => (ModalService)Modal;

        protected override void OnInitialized()
        {
            Service.Changed += OnModalsChanged;
        }

        void OnModalsChanged()
        {
            _ = InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<IModalService>>(0);
            builder.AddComponentParameter(1, "Value", Modal);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            // Each open modal is rendered bare: only its component, after the child content, with
            // no overlay, frame, title or close button. Blazored.Modal instead shows each one in a
            // dialog over an overlay, with a title and a close button by default.
            foreach (var reference in Service.OpenModals)
            {
                builder.OpenComponent<CascadingValue<BlazoredModalInstance>>(4);
                builder.SetKey(reference);
                builder.AddComponentParameter(5, "Value", reference.Instance);
                builder.AddComponentParameter(6, "IsFixed", true);
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent(8, reference.ComponentType);
                    foreach (var parameter in reference.Parameters.Values)
                    {
                        content.AddComponentParameter(9, parameter.Key, parameter.Value);
                    }
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        public void Dispose()
        {
            Service.Changed -= OnModalsChanged;
        }
    }
}

namespace Blazored.Modal.Services
{
    public interface IModalService
    {
        IModalReference Show<T>(ModalParameters parameters) where T : IComponent;
    }

    public interface IModalReference
    {
        Task<ModalResult> Result { get; }
    }

    public class ModalResult
    {
        internal ModalResult(bool confirmed, object? data)
        {
            Confirmed = confirmed;
            Data = data;
        }

        public bool Confirmed { get; }

        public object? Data { get; }

        public static ModalResult Ok(object? data)
        {
            return new ModalResult(true, data);
        }
    }

    internal class ModalReference : IModalReference
    {
        readonly TaskCompletionSource<ModalResult> result = new();

        internal ModalReference(ModalService service, Type componentType, ModalParameters parameters)
        {
            ComponentType = componentType;
            Parameters = parameters;
            Instance = new BlazoredModalInstance(service, this);
        }

        internal Type ComponentType { get; }

        internal ModalParameters Parameters { get; }

        internal BlazoredModalInstance Instance { get; }

        public Task<ModalResult> Result => result.Task;

        internal void Complete(ModalResult modalResult)
        {
            result.TrySetResult(modalResult);
        }
    }

    internal class ModalService : IModalService
    {
        readonly List<ModalReference> openModals = [];

        internal event Action? Changed;

        internal IReadOnlyList<ModalReference> OpenModals => openModals;

        public IModalReference Show<T>(ModalParameters parameters) where T : IComponent
        {
            var reference = new ModalReference(this, typeof(T), parameters);
            openModals.Add(reference);
            Changed?.Invoke();
            return reference;
        }

        internal void Close(ModalReference reference, ModalResult modalResult)
        {
            openModals.Remove(reference);
            Changed?.Invoke();
            reference.Complete(modalResult);
        }
    }
}
