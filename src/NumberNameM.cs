/*
 * Maps numbers to the English words used as sound names, through a lazily created instance that
 * holds no state. TurnNumToStr covers 0–20 plus 30 and 45, and the other two methods split a
 * number into a tens word and a ones word.
 */
using UnityEngine;


public class NumberNameM  {

	public static NumberNameM instance {
		get{
			if(inst==null)
			{
				inst = new NumberNameM();


			}
			return inst;
		}
	}
	static NumberNameM inst = null;
	public string TurnNumToStr(int temp)
	{
		switch(temp)
		{
		case 0:
			return "zero";
		case 1:
			return "one";
		case 2:
			return "two";
		case 3:
			return "three";
		case 4:
			return "four";
		case 5:
			return "five";
		case 6:
			return "six";
		case 7:
			return "seven";
		case 8:
			return "eight";
		case 9:
			return "nine";
		case 10:
			return "ten";
		case 11:
			return "eleven";
		case 12:
			return "twelve";
		case 13:
			return "thirteen";
		case 14:
			return "fourteen";
		case 15:
			return "fifteen";
		case 16:
			return "sixteen";
		case 17:
			return "seventeen";
		case 18:
			return "eighteen";
		case 19:
			return "nineteen";
		case 20:
			return "twenty";
		case 30:
			return "thirty";
		case 45:
			return "fortyfive";
		default:
			return string.Empty;

		}

	}
	public string GetTensSoundName(int tempNum)
	{
		int tens = tempNum/10;
		// Numbers 11 to 20 return the whole word, so 13 gives thirteen here, while
		// GetOnesSoundName(13) still gives three. Other numbers use the tens digit: 47 gives
		// forty, 100 gives onehundred, and 7 (tens digit 0) gives empty.
		if(tempNum>10&&tempNum<21)
		{
			switch(tempNum)
			{
			case 11:
				return "eleven";
			case 12:
				return "twelve";
			case 13:
				return "thirteen";
			case 14:
				return "fourteen";
			case 15:
				return "fifteen";
			case 16:
				return "sixteen";
			case 17:
				return "seventeen";
			case 18:
				return "eighteen";
			case 19:
				return "nineteen";
			case 20:
				return "twenty";
			default:
				return string.Empty;
			}
				
		}
		switch(tens)
		{
		case 1:
			return "ten";
		case 2:
			return "twenty";
		case 3:
			return "thirty";

		case 4:
			return "forty";

		case 5:
			return "fifty";

		case 6:
			return "sixty";

		case 7:
			return "seventy";

		case 8:
			return "eighty";

		case 9:
			return "ninety";

		case 10:
			return "onehundred";

		default:
			return string.Empty;
		}
		
	}
	public string GetOnesSoundName(int temp)
	{
		int ones = temp%10;
		// 10 needs its own case because its ones digit is 0, which maps to empty, as it does for
		// 30 or 40. For example, 47 gives seven.
		if(temp==10)
		{
			return "ten";
		}
		switch(ones)
		{

		case 1:
			return "one";
		case 2:
			return "two";
		case 3:
			return "three";
		case 4:
			return "four";
		case 5:
			return "five";
		case 6:
			return "six";
		case 7:
			return "seven";
		case 8:
			return "eight";
		case 9:
			return "nine";
		default:
			return string.Empty;
		}
	}
}
