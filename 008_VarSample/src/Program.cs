/*
 * Runs one append loop three ways from Main (with locals, with fields of its own instance, and
 * with fields reached from another class), then sets and reads fields through properties and
 * two-argument setters. Each method creates its own VariableAcc, so no state carries over between
 * calls.
 */
namespace VarSample {
  class Program {
    static void Main(string[] args) {
      VariableAcc va = new VariableAcc();
      va.LocalVars();
      va.MemberVars();
      VarAccOtherClass varClass = new VarAccOtherClass();
      varClass.DoAccOtherVar();
      varClass.DoAccOtherFunc();
    }
  }

  class VariableAcc {
    public int _i;
    public int _j;
    public string _s;
    public string _ss;
    public int[] _intArr;

    public void LocalVars() {
      int i = 0;
      int j = 10;
      string s = new string('a', 1);
      string ss = "qwe";

      // Runs ten times, as i goes from 0 to 9, so s ends as 'a' plus ten copies of 'qwe', which is
      // 31 characters.
      while(i<j) {
        int ij = i + j;
        s = s + ss;
        i = i + 1;
      }
    }

    public void MemberVars() {
      _i = 0;
      _j = 10;
      _s = new string('a', 1);
      _ss = "qwe";

      while (_i < _j) {
        int ij = _i + _j;
        _s = _s + _ss;
        _i = _i + 1;
      }
    }

    /// <summary>
    /// Stores both arguments in the fields before returning their sum, so Ize(12, 32) leaves _i at
    /// 12 and returns 44.
    /// </summary>
    public int Ize(int i, int j) {
      this._i = i;
      this._j = j;
      return this._i + this._j;
    }

    public int I {
      set { _i = value; }
      get { return this._i; }
    }

    public string Sze(string s1, string s2) {
      _s = s1;
      _ss = s2;
      return _s + _ss;
    }

    public string S {
      set { _s = value; }
      get { return _s; }
    }

  }

  class VarAccOtherClass {
    public void DoAccOtherVar() {
      VariableAcc va = new VariableAcc();
      va._i = 0;
      va._j = 10;
      va._s = new string('a', 1);
      va._ss = "qwe";

      while(va._i < va._j) {
        int ij = va._i + va._j;
        va._s = va._s + va._ss;
        va._i = va._i + 1;
      }
    }

    public void ArrayAccess() {
      VariableAcc va = new VariableAcc();
      // The new array holds two zeros, so reading index 1 gives 0.
      va._intArr = new int[2];

      int i = va._intArr[1];
      va._intArr[0] = va._i;
    }

    public void DoAccOtherFunc() {
      VariableAcc va = new VariableAcc();
      va.I = 0;
      int j = va.I;
      int ij = va.Ize(1,2);
      
      int x = 12;
      int y = 32;
      ij = va.Ize(x, y);

      va.S = "asdqw";
      string qwe = va.S;
      // va.S is still 'asdqw' here, so q2 becomes 'asdqwasdqw'.
      string q2 = va.Sze(qwe, va.S);

      string q1 = "12";
      string q3 = "32";
      q2 = va.Sze(q1, q3);
      
    }
  }
}
