/*
 * Handles binary operations where an operand is the literal string "null". IsNull(sL, sR, sO)
 * flags such cases plus division by the string "0". Calculate supplies their results, which may be
 * a string, a decimal or a bool depending on the branch, with "null" as the fallback for anything
 * not matched.
 */
using System;
namespace Push.Utils{
	/// <summary>
	/// 简单的NULL值计算
	/// </summary>
	public class WeakNullCalculator : INullCalculator{
		#region INullCalculator 成员

		/// <summary>
		/// This is an exact, case-sensitive match on the text null.
		/// </summary>
		public bool IsNull(string sL){return sL == "null";}
		public bool IsNumber(string str){
			try{
				Convert.ToDecimal(str);
				return true;
			}catch{
				return false;
			}
		}

		public bool IsNull(string sL, string sR, string sO){
			if(IsNull(sL) || IsNull(sR))		return true;
			else if(sO == "/" && sR == "0")		return true;
			else								return false;
		}
		public object Calculate(string sL, string sR, string sO){
			// Division by "0" is checked after the both-null case but before the one-null cases,
			// so null / 0 gives "0".
			if(IsNull(sL) && IsNull(sR))		return "null";	//两个都为NULL，返回NULL
			else if(sO == "/" && sR == "0")		return "0";		//分母为0
			else{
				if(IsNull(sL)){
					switch(sO){
						case "+":	return sR;
						case "-":
							// Only the left side is null here. + yields the right operand and -
							// yields its negation, while comparisons are false.
							if(IsNumber(sR))	return -Convert.ToDecimal(sR);
							else				throw Calculator.ErrorExpression;
						case "*":	return "null";
						case "/":	return "null";
						case "%":	return "null";
						case "=":	return false;
						case "==":	return false;
						case "!=":	return false;
						case "<>":	return false;
						case ">":	return false;
						case ">=":	return false;
						case "<":	return false;
						case "<=":	return false;
						case "|":	return "null";
						case "&":	return "null";
					}
				}
				if(IsNull(sR)){
					switch(sO){
						case "+":	return sL;
						// With the right side null, both + and - return the left operand
						// unchanged.
						case "-":	return sL;
						case "*":	return "null";
						case "/":	return "null";
						case "%":	return "null";
						case "=":	return false;
						case "==":	return false;
						case "!=":	return false;
						case "<>":	return false;
						case ">":	return false;
						case ">=":	return false;
						case "<":	return false;
						case "<=":	return false;
						case "|":	return "null";
						case "&":	return "null";
					}
				}
				return "null";
			}
		}
		#endregion
	}
}
