/*
 * Stand-in for Telerik RadControls for WPF: maps the Telerik XAML namespace URI, which the suite's
 * views declare as xmlns:telerik, onto the stand-in's CLR namespaces.
 */
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.ScheduleView")]
