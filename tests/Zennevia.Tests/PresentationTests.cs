/*
 * Exercises WPF support types without opening windows: DelegateCommand and its generic form, the
 * Notify helpers that raise PropertyChanged from expressions, lazy child loading in
 * TreeViewItemViewModel, and the background loading done by AsyncQueueDataRef. The
 * AsyncQueueDataRef test runs on the test thread's own Dispatcher. It relies on Pump to run queued
 * dispatcher work until a condition holds or a deadline passes. It also calls the static StopQueue
 * and StartQueue, and it ends with StartQueue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Threading;
using Xunit;
using Zennevia.DataVirtualization;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Drawing.Cropping;
using Zennevia.Wpf.Events;
using Zennevia.Wpf.MVVM.ViewModels;

namespace Zennevia.Tests
{
    public class PresentationTests
    {
        // ---- DelegateCommand ----

        [Fact]
        public void CommandRunsAndAsksItsPredicate()
        {
            int runs = 0;
            bool allowed = false;
            var command = new DelegateCommand(() => runs++, () => allowed);
            int changes = 0;
            command.CanExecuteChanged += (s, e) => changes++;

            // The predicate is read on each CanExecute call, so changing allowed changes the next
            // answer.
            Assert.False(command.CanExecute(null));
            allowed = true;
            command.RaiseCanExecuteChanged();
            Assert.True(command.CanExecute(null));
            command.Execute(null);

            Assert.Equal(1, runs);
            // Exactly one change notification: it comes from the explicit RaiseCanExecuteChanged
            // call.
            Assert.Equal(1, changes);
        }

        // XAML passes "ViewBox" as a string; CropBase's ScaleModeCommand takes a ScaleMode.
        [Theory]
        [InlineData("ViewBox", ScaleMode.ViewBox)]
        [InlineData(ScaleMode.CropSize, ScaleMode.CropSize)]
        [InlineData(null, ScaleMode.None)]
        public void GenericCommandConvertsItsParameter(object parameter, ScaleMode expected)
        {
            // -1 is no named ScaleMode, so the assertion fails if Execute never reaches the
            // action.
            ScaleMode received = (ScaleMode)(-1);
            // The parameter arrives as a string, as the enum itself, or as null, and must reach
            // the action as a ScaleMode. Null gives None.
            new DelegateCommand<ScaleMode>(m => received = m).Execute(parameter);
            Assert.Equal(expected, received);
        }

        // ---- Notify ----

        public class Owner : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public bool Flag { get; set; }
            public int Count { get; set; }
            public object Item { get; set; }
            /// <summary>
            /// The getter returns null and the setter only raises, so the name reported for the
            /// setter must be Id.
            /// </summary>
            public string Id { get { return null; } set { this.RaisePropertyChanged(); } }

            /// <summary>
            /// The four raisers cover a plain member expression, a member through this, a member
            /// boxed to object, and the extension called on the owner. Each must report the bare
            /// property name.
            /// </summary>
            public void RaiseFlag() { PropertyChanged.Notify(() => Flag); }
            public void RaiseItem() { PropertyChanged.Notify(() => this.Item); }
            public void RaiseCountAsObject() { Expression<Func<object>> f = () => Count; PropertyChanged.Notify(f); }
            public void RaiseThroughThis() { this.Notify(() => Count); }
        }

        /// <summary>
        /// An empty subclass checks that the sender is the instance even when the properties are
        /// declared on the base type.
        /// </summary>
        public class DerivedOwner : Owner
        {
        }

        [Fact]
        public void NotifyNamesThePropertyAndItsOwner()
        {
            var owner = new DerivedOwner();
            var raised = new List<string>();
            owner.PropertyChanged += (s, e) => { Assert.Same(owner, s); raised.Add(e.PropertyName); };

            owner.RaiseFlag();
            owner.RaiseItem();
            owner.RaiseCountAsObject();
            owner.RaiseThroughThis();
            owner.Id = "x";

            Assert.Equal(new[] { "Flag", "Item", "Count", "Count", "Id" }, raised);
        }

        // ---- TreeViewItemViewModel ----

        public class Node : TreeViewItemViewModel
        {
            public int Loads;
            public Node(Node parent, bool lazy) : base(parent, lazy) { }
            /// <summary>
            /// Each load adds one child, so a second load would show up as a second child.
            /// </summary>
            protected override void LoadChildren() { Loads++; Children.Add(new Node(this, false)); }
        }

        [Fact]
        public void FirstExpansionLoadsChildrenOnceAndExpandsParent()
        {
            var root = new Node(null, true);
            var child = new Node(root, true);
            // A lazy node already shows one child before any load, so the load is checked through
            // Loads and the child's type after expansion.
            Assert.Single(child.Children);

            // Collapsing a node that was never expanded must not load it.
            child.IsExpanded = false;
            Assert.Equal(0, child.Loads);

            child.IsExpanded = true;
            child.IsExpanded = false;
            // Expanding, collapsing and expanding again loads only on the first expansion.
            child.IsExpanded = true;

            Assert.Equal(1, child.Loads);
            Assert.Single(child.Children);
            Assert.IsType<Node>(child.Children[0]);
            // Expanding the child also expands its parent, which causes the root's single load.
            Assert.True(root.IsExpanded);
            Assert.Equal(1, root.Loads);
        }

        // ---- AsyncQueueDataRef ----

        private static void Pump(Dispatcher dispatcher, Func<bool> done, int milliseconds)
        {
            // Each round posts a Background-priority callback that ends a nested DispatcherFrame,
            // then pushes that frame, so dispatcher work queued at higher priority runs first. The
            // loop stops once done returns true or the deadline passes, sleeping 10 ms between
            // rounds.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                var frame = new DispatcherFrame();
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void QueuedReferenceLoadsOnTheDispatcherAndCanBePaused()
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            int loaderThread = 0;
            // The loader records its thread and upper-cases the key, so key "a" yields "A".
            Func<string, string> loader = s => { loaderThread = Thread.CurrentThread.ManagedThreadId; return s.ToUpperInvariant(); };

            var first = new AsyncQueueDataRef<string, string>("a", "wait", loader, dispatcher);
            int notifiedThread = 0;
            first.PropertyChanged += (s, e) => notifiedThread = Thread.CurrentThread.ManagedThreadId;
            Assert.Equal("wait", first.Data);

            DateTime before = DateTime.Now;
            // FetchData only queues the load. The result comes back through the dispatcher, which
            // Pump has to run.
            first.FetchData();
            Pump(dispatcher, first.IsCached, 5000);

            Assert.Equal("A", first.Data);
            Assert.InRange(first.CachedTime, before, DateTime.Now);
            // PropertyChanged fires on the test thread, which owns the dispatcher, while the
            // loader ran on another thread.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, notifiedThread);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, loaderThread);

            // ResetData puts a value back and clears the cached state.
            first.ResetData("wait");
            Assert.Equal("wait", first.GetData());
            Assert.False(first.IsCached());

            // Stopped: requests wait; stopping again drops them.
            AsyncQueueDataRef<string, string>.StopQueue();
            var second = new AsyncQueueDataRef<string, string>("b", "wait", loader, dispatcher);
            second.FetchData();
            Pump(dispatcher, second.IsCached, 300);
            Assert.False(second.IsCached());
            AsyncQueueDataRef<string, string>.StopQueue();
            AsyncQueueDataRef<string, string>.StartQueue();
            // After the restart, the dropped request does not come back, so the value stays the
            // one given at construction.
            Pump(dispatcher, second.IsCached, 300);
            Assert.Equal("wait", second.Data);

            second.FetchData();
            Pump(dispatcher, second.IsCached, 5000);
            Assert.Equal("B", second.Data);
        }
    }
}
