/*
 * Pairs a display name with a template type value.
 */
using System;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public struct TemplateType
    {
        public string Name { get; set; }
        public TemplateTypeEnum Type { get; set; }
    }
}
