-- Sample database for the SQL Server stand-in (SQLite dialect, SQL Server type names).
-- Dates are kept as text: DATE as 'yyyy-MM-dd', DATETIME2 as 'yyyy-MM-dd HH:mm:ss'.
CREATE TABLE Customers (
    CustomerId INT NOT NULL PRIMARY KEY,
    Name NVARCHAR(100) NOT NULL,
    Country NVARCHAR(50),
    CreatedOn DATE NOT NULL,
    IsActive BIT NOT NULL
);
INSERT INTO Customers VALUES
    (1, 'Alpine Foods', 'AT', '2023-03-01', 1),
    (2, 'Bayside Trading', 'US', '2023-05-17', 1),
    (3, 'Cedar & Co', 'DE', '2023-09-30', 0),
    (4, 'Delta Supplies', NULL, '2024-01-08', 1),
    (5, 'Evergreen Ltd', 'GB', '2024-02-22', 1);

CREATE TABLE Orders (
    OrderId INT NOT NULL PRIMARY KEY,
    CustomerId INT NOT NULL REFERENCES Customers (CustomerId),
    OrderDate DATE NOT NULL,
    ModifiedAt DATETIME2 NOT NULL,
    Amount DECIMAL(10, 2) NOT NULL,
    Quantity BIGINT NOT NULL,
    Discount FLOAT,
    Note NVARCHAR(200)
);
INSERT INTO Orders VALUES
    (1, 1, '2024-01-05', '2024-01-05 09:15:00', 120.50, 3, 0.05, 'first order'),
    (2, 2, '2024-01-19', '2024-01-20 14:02:11', 75.00, 1, NULL, NULL),
    (3, 1, '2024-02-02', '2024-02-02 08:00:00', 310.25, 12, 0.1, 'bulk'),
    (4, 3, '2024-02-14', '2024-02-15 17:45:30', 42.99, 2, NULL, 'gift; wrapped'),
    (5, 4, '2024-03-03', '2024-03-03 11:11:11', 1999.90, 40, 0.15, NULL),
    (6, 5, '2024-03-28', '2024-03-28 16:20:00', 15.00, 1, NULL, 'sample'),
    (7, 2, '2024-04-09', '2024-04-10 10:00:00', 480.00, 8, 0.05, NULL),
    (8, 5, '2024-05-21', '2024-05-21 13:30:45', 99.99, 5, NULL, 'repeat');
