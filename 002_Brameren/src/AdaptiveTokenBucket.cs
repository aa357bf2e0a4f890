/*
 * Rate-limits sends with a token bucket that starts full and refills from the wall-clock time that
 * passes between MaySend calls. Each time a send leaves the bucket below one token, the refill
 * period doubles, up to the slowest period. Once a refill tops the bucket up, the period returns
 * to the fastest.
 */
using System;	// DateTime, TimeSpan
using UnityEngine;

public class AdaptiveTokenBucket
{
	int bucketSize;
	float fastestAddTokenPeriod;
	float slowestAddTokenPeriod;
	float addTokenPeriod;
    
	DateTime lastAddTime;
	float tokensInBucket;

	public AdaptiveTokenBucket(int bucketSize, float fastestAddTokenPeriod, float slowestAddTokenPeriod)
	{
		this.lastAddTime = System.DateTime.Now;
        
		this.bucketSize = bucketSize;
		this.tokensInBucket = bucketSize;
		this.fastestAddTokenPeriod = fastestAddTokenPeriod;
		this.slowestAddTokenPeriod = slowestAddTokenPeriod;
		this.addTokenPeriod = fastestAddTokenPeriod;
	}

	public bool MaySend()
	{
		UpdateTokensForElapsedTime();
        
		// The test is strictly greater than one, so a bucket holding exactly 1.0 tokens refuses
		// the send.
		if (tokensInBucket > 1.0f)
		{
			tokensInBucket = tokensInBucket-1;
			if (tokensInBucket < 1.0f)
			{
				addTokenPeriod = Mathf.Min(addTokenPeriod*2, slowestAddTokenPeriod);
			}
            
			return true;
		}
		else
		{
			return false;
		}
	}

	void UpdateTokensForElapsedTime()
	{
		TimeSpan simulationTimeSinceLastAdd = DateTime.Now - lastAddTime;
		float tokensToAdd = (float)(simulationTimeSinceLastAdd.TotalSeconds / addTokenPeriod);
        
		tokensInBucket = tokensInBucket+tokensToAdd;
		if (tokensInBucket >= bucketSize)
		{
			tokensInBucket = bucketSize;
			addTokenPeriod = fastestAddTokenPeriod;
		}
        
		lastAddTime = DateTime.Now;
	}
}
