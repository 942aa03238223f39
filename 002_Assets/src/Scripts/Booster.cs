/*
 * Tracks a timed booster from its start minute, hour and day of month plus a length in minutes,
 * giving minutes left and progress, and saves or loads it as pipe-separated text.
 */
using UnityEngine;

[System.Serializable] 
public class Booster {

	public eBooster 	type;
	public int		startMin;
	public int		startHour; 
	public int		startDay;
	public int		time;

    public Booster() {

    }
    
    public bool Expired() {
		return TimeToEnd() < 1;
    }

	public float Progress() {
		return ( (time - TimeToEnd())*1.0f / time );
    }

	public int TimeToEnd() {
        int d = 0;
        int curMin = System.DateTime.Now.Minute;
        int curHour = System.DateTime.Now.Hour;
        int curDay = System.DateTime.Now.Day;
        if( curDay > startDay ) {
            d += (curDay - startDay) * 24 * 60;
        } 
        else
        if( curDay < startDay ) {
            // A current day of month below the start day is read as a rollover of a 30-day month:
            // start day 30 and current day 2 give 32 - 30 = 2 days.
            curDay += 30;
            d += (curDay - startDay) * 24 * 60;
        }
        d += (curHour - startHour) * 60;
        d += curMin - startMin;


        int left = Mathf.Max(0,time-d);
		return left;
    }

    public string GetSaveString() {
        int t = (int)type;
		return t + "|"  +  startMin + "|" + startHour + "|" + startDay + "|" + time + "|";
    }

	public void Load( string[] data, int index ) {
        // Reads five fields from index in GetSaveString order; the advanced index stays local to
        // this method.
        type	= (eBooster)int.Parse( data[index] ); index++;
        startMin= int.Parse(data[index]); index++;
        startHour= int.Parse(data[index]); index++;
        startDay= int.Parse(data[index]); index++;
        time	= int.Parse(data[index]); index++;
	}
}
