/*
 * Names the five inventory kinds as integer constants 0 to 4 and converts between each constant
 * and its exact member name. Both directions throw ArgumentError on anything outside those five,
 * so they round-trip: valueOf("vault") gives 1 and toString(1) gives "vault".
 */
using System;
using _root;
using engine.core;
using engine.network;
using flash.net;
using flash.utils;

namespace game.messages.inventoryPresentation
{
	public class RxInventory_Type : _root.Object
	{
		public const int general = 0;
		
		public const int vault = 1;
		
		public const int knightEquipment = 2;
		
		public const int archerEquipment = 3;
		
		public const int wizardEquipment = 4;
		
		/// <summary>
		/// One past the highest value; neither conversion accepts 5.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 5;
		
		public RxInventory_Type()
		{
		}
		
		public static int valueOf(string s)
		{
			// Null is rejected before the switch so it gets its own error message.
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			// Matching is case-sensitive, so "Vault" falls to the default and throws.
			switch (s)
			{
			case "general":
				return RxInventory_Type.general;
			
			case "vault":
				return RxInventory_Type.vault;
			
			case "knightEquipment":
				return RxInventory_Type.knightEquipment;
			
			case "archerEquipment":
				return RxInventory_Type.archerEquipment;
			
			case "wizardEquipment":
				return RxInventory_Type.wizardEquipment;
			
			default:
				throw new ArgumentError("Cannot convert passed string to valid enum constant");
			}
		}
		
		public static string toString(int value)
		{
			switch (value)
			{
			case (int)(RxInventory_Type.general):
				return "general";
			
			case (int)(RxInventory_Type.vault):
				return "vault";
			
			case (int)(RxInventory_Type.knightEquipment):
				return "knightEquipment";
			
			case (int)(RxInventory_Type.archerEquipment):
				return "archerEquipment";
			
			case (int)(RxInventory_Type.wizardEquipment):
				return "wizardEquipment";
			
			default:
				throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
			}
		}
	}
}
