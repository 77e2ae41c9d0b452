<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE `<xsl:value-of select="Name"/>_Paging`(IN p_PageIndex INT, IN p_PageSize INT)
BEGIN
    DECLARE v_Skip INT DEFAULT (p_PageIndex - 1) * p_PageSize;
    SELECT <xsl:for-each select="Columns/Column">`<xsl:value-of select="Name"/>`<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>
    FROM `<xsl:value-of select="Name"/>`<xsl:if test="Columns/Column[IsPrimaryKey='true']">
    ORDER BY <xsl:for-each select="Columns/Column[IsPrimaryKey='true']">`<xsl:value-of select="Name"/>`<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each></xsl:if>
    LIMIT v_Skip, p_PageSize;
END
</xsl:template>
</xsl:stylesheet>
