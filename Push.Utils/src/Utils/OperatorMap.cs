/*
 * Holds the operator and function tables for an infix expression. Each Operator pairs a symbol
 * with a priority, and OperatorMap indexes the fixed symbols together with every IFunction name by
 * their text. Compare returns the left priority minus the right, so a negative result means the
 * left binds tighter. IsVar classifies operand tokens by their first character.
 */
using System.Collections.Generic;

namespace Push.Utils {
    public class Operator {
        public Operator(string op,int priority) {
            this.Op = op;
            this.Priority = priority;
        }
        public string Op { get; private set; }
        /// <summary>
        /// 优先级(数字越小越优先)
        /// </summary>
        public int Priority { get; private set; }
    }
    public class OperatorMap {
        Dictionary<string, Operator> hashOperators;
        Dictionary<string, IFunction> hashFunctions;
        public OperatorMap(IFunction[] functions) {
            Init(functions);
        }
        protected void Init(IFunction[] functions) {
            List<Operator> operators = new List<Operator>();
            // From tightest to loosest: brackets 2, functions 3, * / % 5, + - 10, comparisons 20,
            // & | 40, ! 41, && 42, || 43.
            operators.Add(new Operator("*", 5));
            operators.Add(new Operator("/", 5));
            operators.Add(new Operator("%", 5));
            operators.Add(new Operator("+", 10));
            operators.Add(new Operator("-", 10));
            operators.Add(new Operator(">", 20));
            operators.Add(new Operator(">=", 20));
            operators.Add(new Operator("<", 20));
            operators.Add(new Operator("<=", 20));
            operators.Add(new Operator("<>", 20));
            operators.Add(new Operator("!=", 20));
            operators.Add(new Operator("==", 20));
            operators.Add(new Operator("=", 20));
            operators.Add(new Operator("!", 41));
            operators.Add(new Operator("||", 43));
            operators.Add(new Operator("&&", 42));
            operators.Add(new Operator("&", 40));
            operators.Add(new Operator("|", 40));
            operators.Add(new Operator("(", 2));
            operators.Add(new Operator(")", 2));
            // Every function name is also an operator at priority 3, just below the brackets.
            functions.ForEach(f => operators.Add(new Operator(f.Name,3)));

            hashFunctions = functions.AsMap(f => f.Name);
            hashOperators = operators.AsMap(op=>op.Op);
        }
        public bool IsLeftBracket(string str){
            return str == "(";
        }
        public bool IsRightBracket(string str) {
            return str == ")";
        }
        public bool IsBracket(string str){
            return str == "(" || str == ")";
        }
        public bool IsOperator(string str){
            // A function name sits in both tables, so it is excluded here to report only true
            // operators.
            return hashOperators.ContainsKey(str) && !hashFunctions.ContainsKey(str);
        }
        private Operator GetOperator(string op) {
            if (hashOperators.ContainsKey(op)) {
                return hashOperators[op];
            } else {
                // An unknown token gets priority 99, looser than any listed one.
                return new Operator(op,99);
            }
        }
        public bool IsFunction(string str){
            return hashFunctions.ContainsKey(str);
        }
        public IFunction GetFunction(string str){
            // The Dictionary indexer throws KeyNotFoundException for a name that is not
            // registered, so check IsFunction first.
            return hashFunctions[str];
        }
        public int Compare(string opL,string opR){
            // Example: Compare("*", "+") is 5 - 10 = -5, and Compare("x", "+") is 99 - 10 = 89.
            return GetOperator(opL).Priority - GetOperator(opR).Priority;
        }
        public bool IsVar(string svar){
            // Only the first character is checked: a digit, an ASCII letter, #, $, or a single or
            // double quote. An empty string throws IndexOutOfRangeException.
            return ((svar[0] >= '0' && svar[0] <= '9') ||
                (svar[0] >= 'a' && svar[0] <= 'z') ||
                (svar[0] >= 'A' && svar[0] <= 'Z') ||
                 svar[0] == '#' || svar[0] == '$' || svar[0] == '\'')
                || svar[0] == '"';
        }
    }
}
