/*
 * Declares the payload-typed channels of the Composite event aggregator. Each class is an empty
 * CompositePresentationEvent subclass, and its generic argument fixes what publishers send and
 * subscribers receive. Code that fetches the same closed type shares one channel. The generic ones
 * give a separate channel per type argument, so ChangedEvent<string> and ChangedEvent<int> never
 * see each other's messages.
 */
using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;
using Zennevia.IO;

namespace Zennevia.Composite.Infrastructure
{
    /// <summary>
    /// Events shared by the modules and the programs through the event aggregator.
    /// </summary>
    public class ActionEvent<T> : CompositePresentationEvent<ActionMessage<T>>
    {
    }

    public class OpenEvent : CompositePresentationEvent<OpenAction>
    {
    }

    /// <summary>
    /// NewEvent, SelectEvent, LoadedEvent, ChangedEvent, AudioChangedEvent and ActivateEvent carry
    /// T itself as the payload, whereas ActionEvent wraps its T in an ActionMessage.
    /// </summary>
    public class NewEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class SelectEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class LoadedEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class ChangedEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class AudioChangedEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class ActivateEvent<T> : CompositePresentationEvent<T>
    {
    }

    public class StartDraggingEvent : CompositePresentationEvent<string>
    {
    }

    public class SourceExplorerChangedEvent<TFolder, TSource> : CompositePresentationEvent<SourceExplorerChangedMessage<TFolder, TSource>>
    {
    }

    public class MenuActionEvent : CompositePresentationEvent<MenuItemData>
    {
    }

    public class ToolActionEvent : CompositePresentationEvent<ToolAction>
    {
    }

    /// <summary>
    /// Carries the name and new value of every changed setting.
    /// </summary>
    public class SettingsChangedEvent : CompositePresentationEvent<List<Zennevia.Collections.Tuple<string, object>>>
    {
    }
}
