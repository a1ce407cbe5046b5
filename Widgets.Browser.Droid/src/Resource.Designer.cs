#pragma warning disable 1591

namespace Widgets.Browser.Droid {
	
	
	/// <summary>Fallback partial class; this will be optionally replaced by a generated partial class</summary>
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		/// <summary>Fallback partial class; this will be optionally replaced by a generated partial class</summary>
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
	}
}
#pragma warning restore 1591
