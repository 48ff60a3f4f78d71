// Stand-in for namespaces of the Windows Phone 7.1 SDK that the project's files import without using any of
// their types: each gets one empty type, so that the namespace exists.
namespace System.Windows.Controls.Primitives { internal class Placeholder { } }
namespace System.Windows.Documents { internal class Placeholder { } }
namespace System.Windows.Ink { internal class Placeholder { } }
namespace System.Windows.Interop { internal class Placeholder { } }
namespace System.Windows.Media.Effects { internal class Placeholder { } }
namespace System.Windows.Resources { internal class Placeholder { } }
namespace Microsoft.Phone.Data.Linq { internal class Placeholder { } }
namespace Microsoft.Phone.Tasks { internal class Placeholder { } }
