/*
 * Holds one point as integer x and y coordinates plus an edge string, all public and defaulting to
 * zero, zero and null.
 */
namespace _AS3_RxHud_1391{
	public class IntersectionPoint{
		//===========================================
		//  variable declarations
		//-------------------------------------------
		public int x;
		public int y;
		public string edge;
		
		//===========================================
		//  constructor
		//-------------------------------------------
		public IntersectionPoint(int x=0, int y=0, string edge=null){
			this.x = x;
			this.y = y;
			this.edge = edge;
		}
	}//~IntersectionPoint
}//end _AS3_RxHud_1391
