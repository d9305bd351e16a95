using System;

/// <summary>
/// Counts the tasks still in progress; onChange gets the new count after every change.
/// </summary>
public class InProgressObject {

    public event Action<InProgressObject, int> onChange;

    private int mCount;

    public void AddAnonymous(int count) {
        mCount += count;
        Changed();
    }

    public void RemoveAnonymous(int count) {
        mCount -= count;
        Changed();
    }

    private void Changed() {
        if (onChange != null) {
            onChange(this, mCount);
        }
    }
}
