/*
 * Turns cost curves described in XML into piecewise linear functions keyed by name and prices a
 * duration with them. Parse builds the table on the first call that gets a non-null root, and
 * later calls leave it unchanged. Each child node is one curve, and its child entries give paired
 * sec and price points. GetCostForCurve reads the table, so Parse must run first.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.core;
using engine.core;
using engine.math;
using flash.utils;
using Math = _root.Math;
namespace game.managers {
	public class RxCostCurveManager : _root.Object {
		public const string c_defaultCurveName = "default";
		private static object s_curves;
		public RxCostCurveManager() {
		}
		public static void Parse(RxXMLNode rootNode) {
			if (rootNode != null && RxCostCurveManager.s_curves == null) {
				RxCostCurveManager.s_curves = Object_fn.Object();
				PSGetMember nameGetter = new PSGetMember("name");
				PSGetMember secGetter = new PSGetMember("sec");
				PSGetMember priceGetter = new PSGetMember("price");
				PSSetIndex curveSetter = new PSSetIndex();
				foreach (RxXMLNode curveNode in rootNode.GetChildren() ?? new _root.Vector<RxXMLNode>()) {
					object curveXML = (object)curveNode.GetAttributes();
					if (curveXML != null) {
						string curveName = (string)nameGetter.GetMemberImplicitToString(curveXML);
						if (curveName != null) {
							// A repeated name is logged and skipped, so the first curve with that
							// name is kept.
							if (!Dynamic.hasOwnProperty(RxCostCurveManager.s_curves, (object)curveName)) {
								var secs = new Vector<double>(0, false);
								var values = new Vector<double>(0, false);
								foreach (RxXMLNode entryNode in curveNode.GetChildren()) {
									object xml = (object)entryNode.GetAttributes();
									if (xml != null) {
										(secs).push((double)secGetter.GetMemberToNumber(xml));
										(values).push((double)priceGetter.GetMemberToNumber(xml));
									}
								}
								curveSetter.SetIndexToReference<RxMathPiecewiseLinearFunction>(RxCostCurveManager.s_curves, curveName, new RxMathPiecewiseLinearFunction((Vector<double>)secs, (Vector<double>)values));
							}else {
								RxLog.Error((string)"RxCostCurveManager: Duplicate cost curve name", (object)Object_fn.Object((string[])new string[]{"curveName"}, (object[])new object[]{curveName}));
							}
						}else {
							RxLog.Error((string)"RxCostCurveManager: Missing cost curve name", null);
						}
					}
				}
				// A missing default curve is logged, but the curves that were parsed stay usable.
				if (!Dynamic.hasOwnProperty(RxCostCurveManager.s_curves, (object)RxCostCurveManager.c_defaultCurveName)) {
					RxLog.Error((string)"RxCostCurveManager: Missing required curve", (object)Object_fn.Object((string[])new string[]{"curveName"}, (object[])new object[]{RxCostCurveManager.c_defaultCurveName}));
				}
			}else {
				RxLog.Error((string)"RxCostCurveManager: root node is null", null);
			}
		}
		/// <summary>
		/// Zero or negative time is free. An unknown name falls back to the default curve unless
		/// the flag is false, and with no curve the cost is 0.
		/// </summary>
		public static int GetCostForCurve(string curveName, double timeSec, bool useDefaultCurveIfNotFound = (bool)true) {
			if (timeSec <= 0) {
				return 0;
			}
			PSGetIndex curveGetter = new PSGetIndex();
			RxMathPiecewiseLinearFunction curve = curveGetter.GetIndexToReference<RxMathPiecewiseLinearFunction>(RxCostCurveManager.s_curves, curveName);
			if (curve == null) {
				if (useDefaultCurveIfNotFound) {
					curve = curveGetter.GetIndexToReference<RxMathPiecewiseLinearFunction>(RxCostCurveManager.s_curves, RxCostCurveManager.c_defaultCurveName);
				}
			}
			// The curve value is rounded up, so 12.2 costs 13.
			return (curve == null) ? (0) : (PSConverter.ToInt((double)(Math.ceil((double)curve.Evaluate((double)timeSec)))));
		}
	}
}
