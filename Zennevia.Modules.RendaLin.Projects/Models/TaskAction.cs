/*
 * Pairs a delegate with the argument to pass it later.
 */
using System;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    public class TaskAction<T>
    {
        public Action<T> Action;
        public T Param;
    }
}
