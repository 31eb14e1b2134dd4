public enum cOffset{botCenter}
