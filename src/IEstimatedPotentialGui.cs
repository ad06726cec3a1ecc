/// <summary>
/// Sets the headline, value and min/max labels, plus current and previous min and max values as
/// floats.
/// </summary>
public interface IEstimatedPotentialGui {
	
	void SetHeadline( string value);
	void SetValueText( string value );
	void SetMinText( string value );
	void SetMaxText( string value );
	void SetCurrentMin( float value );
	void SetCurrentMax( float value );
	void SetPreviousMin( float value );
	void SetPreviousMax( float value );
}
