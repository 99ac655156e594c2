#pragma warning disable 1591

namespace kz.dalvovik.dalvovik {
	
	
	public partial class Resource {
		
		/// <summary>
		///  Style class
		/// </summary>
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}

#pragma warning restore 1591
