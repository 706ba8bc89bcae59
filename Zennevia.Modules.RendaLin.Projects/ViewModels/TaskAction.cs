/*
 * Pairs a one-argument callback with the argument to pass to it later.
 */
using System;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    internal struct TaskAction
    {
        public Action<object> Action;
        public object Param;
    }
}
