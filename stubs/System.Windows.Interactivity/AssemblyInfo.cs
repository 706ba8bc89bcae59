// Stand-in for System.Windows.Interactivity (Expression Blend SDK): maps the XAML namespace the callers use
// (xmlns:i=".../expression/2010/interactivity") onto this assembly's types. Plain.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
